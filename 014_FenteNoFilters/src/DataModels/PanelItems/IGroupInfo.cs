/*
 * Read-only panel group description: identifier, hint and gradient start and end colors as
 * strings.
 */
namespace FenteNo.Filters.DataModels.PanelItems
{
    public interface IGroupInfo
    {
        string Identifier { get; }

        string Hint { get; }

        string StartGradientColor { get; }

        string EndGradientColor { get; }
    }
}
