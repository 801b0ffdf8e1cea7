/*
 * Abstract view model for a single push button. It stores a label and an optional automation id
 * from the constructor, and exposes one lazily built Prism command. That command runs the
 * subclass's ButtonCommandExecute, gated by ButtonCommandCanExecute. Separate enabled and shown
 * flags let the view grey out or hide the button, and SetIsVisible maps the base visibility call
 * onto IsShowed.
 */
using Common.Core.Interfaces;
using Prism.Commands;
using Prism.Events;
using Common.Infrastructure.Interfaces;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.Interfaces;
using Common.UI.Events.KeyDownEvents;
using Common.Localizer;
using Common.Localizer.Helpers;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Models;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public abstract class ButtonViewModel : BaseFilterItem
    {
        private DelegateCommand _buttonCommand;

        public string ButtonText { get; set; }
        public string AutomationId { get; }

        protected abstract void ButtonCommandExecute();

        private bool _isEnabled = true;
        private bool _isShowed = true;

        public DelegateCommand ButtonCommand
        {
            get
            {
                return _buttonCommand ?? 
                    (_buttonCommand = new DelegateCommand(ButtonCommandExecute, ButtonCommandCanExecute));
            }
        }

        /// <summary>
        /// Raises a change only when the value actually differs; this flag is independent of the
        /// command's can-execute result.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsShowed
        {
            get { return _isShowed; }
            set
            {
                SetProperty(ref _isShowed, value);
            }
        }

        /// <summary>
        /// Subclasses that override ButtonCommandCanExecute must call this when its inputs change,
        /// since the Prism command re-queries can-execute only when told to.
        /// </summary>
        public void RaiseButtonCanExecuteChanged()
        {
            ButtonCommand.RaiseCanExecuteChanged();
        }

        protected ButtonViewModel(string buttonText, string automationId = null)
        {
            ButtonText = buttonText;
            AutomationId = automationId;
        }

        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }

        /// <summary>
        /// By default the command can always run.
        /// </summary>
        protected virtual bool ButtonCommandCanExecute()
        {
            return true;
        }
    }
}
