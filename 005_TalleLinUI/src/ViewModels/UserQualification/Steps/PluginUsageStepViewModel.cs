/*
 * Qualification step asking whether the app will be used standalone or as one of two plugins. Each
 * option has a translated label, a packed resource image URI and a fixed untranslated identifier.
 * Continue starts disabled.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class PluginUsageStepViewModel : StepViewModelBase
	{
		private DelegateCommand _selectOptionCommand;

		public override string Header => TranslatorExtension.Translate("How do you plan to use <AppName>?");
		public string Description => TranslatorExtension.Translate("Standalone app or plugin — you can change this anytime.");

		public DelegateCommand SelectOptionCommand => _selectOptionCommand ?? (_selectOptionCommand = new DelegateCommand(SelectOptionExecute));

		public ObservableCollection<PluginUsageOption> Options { get; }

		public PluginUsageStepViewModel() : base(false)
		{
			Options = new ObservableCollection<PluginUsageOption>
			{
				new PluginUsageOption(
					TranslatorExtension.Translate("Standalone App"),
					"pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/UserQualification/Aperty_Icon.png",
					"Standalone"),
				new PluginUsageOption(
					TranslatorExtension.Translate("Lightroom Classic Plugin"),
					"pack://application:,,,/Aperty.Parts;component/030_CommonPlugin/src/Resources/LightroomPlugin_big.png",
					"LrC Plugin"),
				new PluginUsageOption(
					TranslatorExtension.Translate("Photoshop Plugin"),
					"pack://application:,,,/Aperty.Parts;component/030_CommonPlugin/src/Resources/PhotoshopPlugin_big.png",
					"PS Plugin")
			};
		}

		/// <summary>
		/// Does not change any option's selection itself; it only reads IsSelected on every option.
		/// Selection must therefore already be updated when the command runs. Continue is enabled
		/// while at least one option is selected and disabled again if none is.
		/// </summary>
		private void SelectOptionExecute()
		{
			CanContinue = Options.Any(o => o.IsSelected);
		}
	}
}
