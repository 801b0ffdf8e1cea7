using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates;

/// <summary>
///     Data for template changed event.
/// </summary>
public readonly struct TemplateChangedEventArgs
{
    /// <summary>
    ///     Gets new template.
    /// </summary>
    public INewPresetModel NewTemplate { get; }

    /// <summary>
    ///     Gets old template.
    /// </summary>
    public INewPresetModel OldTemplate { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="TemplateChangedEventArgs" /> struct.
    /// </summary>
    /// <param name="newTemplate"> New template.</param>
    /// <param name="oldTemplate"> Old template.</param>
    public TemplateChangedEventArgs(INewPresetModel newTemplate, INewPresetModel oldTemplate)
    {
        // The struct is readonly, so both properties are fixed here; either may be null, since
        // nothing checks the arguments.
        NewTemplate = newTemplate;
        OldTemplate = oldTemplate;
    }
}
