namespace Common.Core.DataModels
{
    /// <summary>
    /// A category of adjustment layers in the effects description.
    /// </summary>
    public class CategoryInfo
    {
    }
}
