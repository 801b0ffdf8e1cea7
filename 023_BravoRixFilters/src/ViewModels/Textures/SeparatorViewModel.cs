/*
 * An empty popup item; the sky popup places it before the download button.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Interfaces;

public class SeparatorViewModel : IPopupItem
{
}
