namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A person the engine found in an image: a preview of the person and the kind of group the
    /// person belongs to.
    /// </summary>
    public class Person
    {
        public Person(ICommonImageInfo preview, PersonGroupType groupType)
        {
            Preview = preview;
            GroupType = groupType;
        }

        public ICommonImageInfo Preview { get; }

        public PersonGroupType GroupType { get; }
    }
}
