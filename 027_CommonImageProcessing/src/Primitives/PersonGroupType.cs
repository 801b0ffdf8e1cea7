namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The kind of a people layer or of a person the engine found, in the order the people panel
    /// lists its groups.
    /// </summary>
    public enum PersonGroupType
    {
        None,
        All,
        NonComboResultPerson,
        AllPeople,
        Personal,
        Personality,
        Frontface,
        Default,
        Person,
        Face,
        Neck,
        Clothes,
        Skin
    }
}
