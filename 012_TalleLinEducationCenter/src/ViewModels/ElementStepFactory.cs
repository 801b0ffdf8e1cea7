/*
 * Builds the step object for a hint, chosen by its HintType string and, for mask and filter hints,
 * by HintFilter parsed as a FilterType. Each step gets the shared hint executor, and only the crop
 * step also gets the event aggregator and render manager. Unknown types fall back to a text-only
 * step.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Models;
using System;
using Unity;

namespace TalleLin.EducationCenter.ViewModels
{
    public class ElementStepFactory
    {
        #region fields
        private readonly IHintExecutor _hintExecutor;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRenderManager _renderManager;
        #endregion
        #region constructors
        [InjectionConstructor]
        public ElementStepFactory(IHintExecutor hintExecutor, IEventAggregator eventAggregator, IRenderManager renderManager)
        {
            _hintExecutor = hintExecutor;
            _eventAggregator = eventAggregator;
            _renderManager = renderManager;
        }
        #endregion
        #region methods
        public IElementStep Create(Hint hint)
        {
            // Matching is case-sensitive: for example, Brush with a capital letter, or a null
            // type, falls through to the text-only default.
            switch (hint.HintType)
            {
                case "brush":
                    return new BrushStep(_hintExecutor);
                case "mask":
                    // A filter name that does not parse reaches the mask step as FilterType.None.
                    return new MaskStep(GetFilterType(hint.HintFilter), _hintExecutor);
                case "export":
                    return new ExportStep(_hintExecutor);
                case "template":
                    return new TemplateStep(_hintExecutor);
                case "layer":
                    return new LayerStep(_hintExecutor);
                case "showEdits":
                    return new ShowEditsStep(_hintExecutor);
                case "generase":
                    return new GenEraseStep(_hintExecutor);
                case "filter":
                    return CreateFilterStep(hint);
                default:
                    return new OnlyTextStep();
            }
        }

        private IElementStep CreateFilterStep(Hint hint)
        {
            var filterType = GetFilterType(hint.HintFilter);
            switch (filterType)
            {
                case FilterType.Liquify:
                    // Liquify and Eraser build the same instrument step and differ only in which
                    // tools view it navigates to.
                    return new InstrumentStep(filterType, NavigationToViewEnum.RetouchTools, _hintExecutor);
                case FilterType.Cropper:
                    // A Cropper hint builds a step for FilterType.Crop, not Cropper, and opens the
                    // adjustments tools.
                    return new CropStep(FilterType.Crop, NavigationToViewEnum.AdjustmentsTools, _hintExecutor, _eventAggregator, _renderManager);
                case FilterType.Eraser:
                    return new InstrumentStep(filterType, NavigationToViewEnum.EraseTools, _hintExecutor);
                case FilterType.None:
                    return new OnlyTextStep();
                default:
                    // Every other parsed filter type gets a plain filter step.
                    return new FilterStep(filterType, _hintExecutor);
            }
        }

        private static FilterType GetFilterType(string filterName)
        {
            // This Enum.TryParse overload is case-sensitive, and null, empty or unknown names map
            // to None; for example, liquify gives None while Liquify gives Liquify.
            return Enum.TryParse(filterName, out FilterType filterType) ? filterType : FilterType.None;
        }
        #endregion
    }
}
