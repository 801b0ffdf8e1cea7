/*
 * Base for the right panel's masking tabs, where each instance carries one MaskingType. Navigating
 * to a tab writes that type into the current masking instrument's brush settings, then turns mask
 * display on if the current layer already has a mask. Leaving a tab turns mask display off and,
 * except for the all-masks tab, ends the drawing on the layer. Unload ends brush mode only when
 * the navigation manager no longer has the Masking module current.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.ImageProcessing;
using FenteNo.Filters.Tabs.Base;
using FenteNo.Filters.Tabs.Content.Interfaces;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Masking
{
    /// <summary>
    /// Represents the base masking tab content.
    /// </summary>
    /// <seealso cref="BaseTabContent" />
    public class BaseMaskingTabContent : BaseTabContent, ITabContent<MaskingType>
    {
       private readonly IImageComposerStorage _composerStorage;

       private readonly ICurrentInstrumentStorage _instrumentStorage;

        private readonly INavigationManager _navigationManager;     
       public MaskingType Type { get; }

        /// <summary>
        /// The type's description goes to the base tab as both of its arguments.
        /// </summary>
        public BaseMaskingTabContent(MaskingType type, INavigationManager navigationManager, IImageComposerStorage composerStorage, ICurrentInstrumentStorage instrumentStorage)
            : base(type.GetDescription(), type.GetDescription())
        {
            _composerStorage = composerStorage;
            _instrumentStorage = instrumentStorage;
            _navigationManager = navigationManager;
            Type = type;
        }

        
        public virtual void Unload()
        {
            if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.Masking))
                _navigationManager.ExitBrushModeAsync();
        }

        public override void OnNavigateTo()
        {
            SetCurrentMaskingType();

            // The comparison with true makes a missing composer, layer or mask count as no mask,
            // and a tab of type None never turns mask display on.
            if (_composerStorage?.CurrentImageComposer?.CurrentLayer?.HasMask == true
                && Type != MaskingType.None)
                _composerStorage.CurrentImageComposer?.SetShowMask(true);
        }

        public override void OnNavigateFrom()
        {
            _composerStorage.CurrentImageComposer?.SetShowMask(false);
            // Leaving a mask tab ends the drawing begun on its layer as it opened (the all-masks
            // tab, which opens them, keeps it), which takes away a new layer left with no mask.
            if (Type != MaskingType.All)
                _composerStorage.CurrentImageComposer?.FinishDrawing();
        }

        protected void SetCurrentMaskingType()
        {
            var brushSettings = _instrumentStorage.CurrentMaskingInstrument?.BrushSettings;
            if (brushSettings != null)
                brushSettings.MaskingButtonType = Type;
        }
    }
}
