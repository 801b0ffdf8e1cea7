namespace Common.Core.DataModels
{
    /// <summary>
    /// A group of looks in the preset list: its id, shown name, picture and folder.
    /// </summary>
    public class GroupPreset
    {
        public GroupPreset(int id, string name, bool isVisible, bool isPurchased, bool isNew, string imageName, bool isFixed, string folderName)
        {
            Id = id;
            Name = name;
            IsVisible = isVisible;
            IsPurchased = isPurchased;
            IsNew = isNew;
            ImageName = imageName;
            IsFixed = isFixed;
            FolderName = folderName;
        }

        public int Id { get; }

        public string Name { get; }

        public bool IsVisible { get; }

        public bool IsPurchased { get; }

        public bool IsNew { get; }

        public string ImageName { get; }

        public bool IsFixed { get; }

        /// <summary>
        /// The folder the group's looks are kept in; empty for a group that has no folder of its
        /// own.
        /// </summary>
        public string FolderName { get; }
    }
}
