using FenteNo.Filters.ViewModels.Base;
using Common.Localizer.Helpers;

namespace FenteNo.Filters.ViewModels;

/// <summary>
/// Represents a tool caption model
/// </summary>
[FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
public class ToolCaptionViewModel : BaseFilterItem
{
    /// <summary>
    /// Holds the already translated text. The constructor translates the title key once.
    /// </summary>
    public string Title { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="title"></param>
	public ToolCaptionViewModel(string title)
    {
        Title = title.Translate();
    }
}
