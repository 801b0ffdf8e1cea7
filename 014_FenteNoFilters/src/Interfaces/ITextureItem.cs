/*
 * Read-only texture description: full name, name, category and whether it is custom.
 */
namespace FenteNo.Filters.Interfaces
{
    public interface ITextureItem
    {
        string FullName { get; }

        string Name { get; }

        string Category { get; }

        bool IsCustom { get; }
    }
}
