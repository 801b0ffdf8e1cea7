/*
 * Drives a tab button for an EditsViewModel by mirroring the tab's highlight and filter-changed
 * state and pushing the checked state into the tab's selection. Visibility depends on whether this
 * is the tools tab, on the plugin-only license and on the button type. It is recomputed whenever
 * the license checker reports a user change.
 */
using System;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.RightPanel.ViewModels.Tabs;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Web.Licensing;
using Common.Infrastructure.Attributes;

namespace FenteNo.RightPanel.ViewModels.TabButtons
{
    public class EditsTabButtonViewModel : TabButtonViewModel<EditsViewModel>
    {
        private readonly ILicenseChecker _licenseChecker;
        private readonly bool _isToolsTab;
        private readonly ButtonType _buttonType;
        /// <summary>
        /// Both tooltip strings are read once at construction, from the tab's hint text and from
        /// the button type's hotkey attribute.
        /// </summary>
        private readonly string _toolTipText;
        private readonly string _toolTipHotkey;
        private bool _isHighlighted;
        private bool _isFiltersChanged;
        private readonly IInstrumentCollapser _instrumentCollapser;

        public bool IsHighlighted
        {
            get => _isHighlighted;

            protected set
            {
                SetProperty(ref _isHighlighted, value);
            }
        }

        public bool IsFiltersChanged
        {
            get => _isFiltersChanged;

            private set
            {
                SetProperty(ref _isFiltersChanged, value);
            }
        }

        public ButtonType ButtonType => _buttonType;

        public bool IsVisible { get; private set; }

        public string ToolTipText => _toolTipText;

        public string ToolTipHotkey => _toolTipHotkey;

        public EditsTabButtonViewModel(EditsViewModel tabViewModel,
            IInstrumentCollapser instrumentCollapser,
            bool isToolsTab,
            ILicenseChecker licenseChecker) : base(tabViewModel)
        {
            _licenseChecker = licenseChecker;

            // Subscribed before visibility is first computed, because plugin-only status can
            // change with the user.
            _licenseChecker.UserChanged += OnUserChanged;

            _isToolsTab = isToolsTab;
            _buttonType = tabViewModel.Type;
            IsVisible = GetIsTabVisible();

            _toolTipText = tabViewModel.HintText;
            _toolTipHotkey = ButtonHotkeyAttribute.GetButtonHotkey(_buttonType);

            tabViewModel.HighlightChanged += SetHighlight;
            tabViewModel.IsFiltersChanged += OnIsFiltersChanged;
            _instrumentCollapser = instrumentCollapser;
        }

        private void OnIsFiltersChanged(bool isFiltersChanged)
        {
            IsFiltersChanged = isFiltersChanged;
        }

        protected override void SetTabIsChecked(bool value)
        {
            // Checking the button selects the tab, and unchecking it deselects the tab.
            TabViewModel.IsSelected = value;
        }

        public override void SetHighlight()
        {
            IsHighlighted = TabViewModel.IsHighlighted;
        }

        public override void Click()
        {
            // Clicking only collapses the most recently expanded instrument, using the fast
            // collapse.
            _instrumentCollapser.FastCollapseLastExpanded();
        }

        private bool GetIsTabVisible()
        {
            // Tools tab buttons are always hidden, whatever the license.
            if (_isToolsTab)
            {
                return false;
            }

            if (_licenseChecker.IsPluginOnlyVersion)
            {
                // In the plugin-only version only the Like and Comments buttons show, and every
                // other type is hidden.
                return _buttonType == ButtonType.Like || _buttonType == ButtonType.Comments;
            }

            return true;

        }

        private void OnUserChanged(string user)
        {
            // IsVisible has a plain private setter, so the change notification is raised by hand
            // here.
            IsVisible = GetIsTabVisible();
            RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
