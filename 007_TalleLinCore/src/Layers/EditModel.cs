/*
 * Wraps an IEdit for the layer panel and works out two values from the edit name once, in the
 * constructor: the filter type and whether it is a RAW edit. The other properties read straight
 * from the wrapped edit, so they follow it live. FilterType and IsRaw keep the values they had at
 * construction.
 */
using Common.Core.Storages;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using System.Collections.Generic;

namespace TalleLin.Core.Layers
{
    /// <summary>
    /// Edit model class
    /// </summary>
    public class EditModel : IEditModel
    {
        /// <summary>
        /// These edit names get an explicit filter type in GetFilterTypeByEditName instead of the
        /// generic name conversion.
        /// </summary>
        private const string RawDevelopEdit = "DefaultEffectsRAW";
        private const string RawDenoiseEdit = "DenoiseAIRaw";

        private readonly IEdit _edit;

        private FilterType _filterType;

        private bool _isRaw;

        /// <inheritdoc/>
        public string Id => _edit.Id;

        /// <inheritdoc/>
        public bool IsCurrent => _edit.IsCurrent;

        /// <inheritdoc/>
        public bool IsReseted => _edit.IsReseted;

        /// <inheritdoc/>
        public FilterType FilterType => _filterType;

        /// <inheritdoc/>
        public IReadOnlyCollection<PrettyName> PrettyNames => _edit.PrettyNames;

        /// <inheritdoc/>
        public bool HasMask => _edit.HasMask;

        /// <inheritdoc/>
        public bool IsRaw => _isRaw;

        /// <inheritdoc/>
        public bool IsLocked => _edit.IsLocked;

        /// <summary>
        /// Create a new instance of <see cref="EditModel"/> class.
        /// </summary>
        /// <param name="edit"><see cref="IEdit"/> edit</param>
        public EditModel(IEdit edit)
        {
            _edit = edit;
            _filterType = GetFilterTypeByEditName(edit.Name);
            _isRaw = IsRawEdit(edit);
        }

        /// <summary>
        /// The substring check ignores case, so DefaultEffectsRAW, DenoiseAIRaw and any other name
        /// containing raw all count as RAW edits.
        /// </summary>
        private bool IsRawEdit(IEdit edit)
        {
            return edit.Name.ToLower().Contains("raw");
        }

        private static FilterType GetFilterTypeByEditName(string name)
        {
            switch (name)
            {
                case RawDevelopEdit:
                    return FilterType.RAWDevelop;
                case RawDenoiseEdit:
                    return FilterType.DenoiseAIRaw;

                default:
                    return name.ToFilterType();
            }
        }
    }
}
