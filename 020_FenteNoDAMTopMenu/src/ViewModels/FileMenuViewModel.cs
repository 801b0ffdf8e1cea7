/*
 * Supplies the File menu's bindable state: commands for catalogs, images, export, print, plugins,
 * preferences, exit and purchase, a language picker, and a list of recently opened catalogs. Most
 * commands wrap shared command managers taken from the mediator containers. Each command is
 * created on first access and cached in a backing field. The recent-catalog list comes from the
 * stored catalog history, filtered to existing files and shown newest first, and it is refilled in
 * place whenever the settings report a history change. Navigation events set the purchase
 * visibility and the enable flags for adding images, project file items and export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Localizer;
using Common.Localizer.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.TopMenu.DataModels;
using FenteNo.DAM.Core.Models.Projects;
using Unity;

namespace FenteNo.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// This type is abstract, so concrete menus derive from it; they share the commands, language
    /// items and recent-catalog list set up here.
    /// </summary>
    public abstract class FileMenuViewModel : MenuViewModelBase
    {
        #region private fields

        private ObservableCollection<MenuItem> _languages;
        private bool _isShareMenuItemEnabled;
        private DAMFilesCommandManager _fileCommands;
        private FilesCommandManager _commonFileCommands;
        
        /// <summary>
        /// This field is protected so derived menus can reach node commands. InitCommands assigns
        /// it together with the two file command managers.
        /// </summary>
        protected NodeCommandManager _nodeCommands;

        #endregion private fields

        #region unity injection

        [Dependency]
        public IDAMSettings DAMSettings { get; set; }

        [Dependency]
        public INodeManager NodeManager { get; set; }

        [Dependency]
        public IDialogCreator DialogCreator { get; set; }

        #endregion unity injection

        #region constructor

        /// <summary>
        /// The call order matters. InitCommands must run before GetOpenRecentCatalogs, because each
        /// recent item reads OpenCatalogFromHistoryCommand, which dereferences the file command
        /// manager on first access.
        /// </summary>
        protected FileMenuViewModel(ProjectsStorage projectsStorage) : base(projectsStorage)
        {
            InitCommands();
            InitLanguages();
            OpenRecentCatalogs = GetOpenRecentCatalogs();
            DAMSettings.CatalogsHistoryChanged += OnCatalogsHistoryCollectionChanged;
            // The false argument makes Prism hold this handler weakly, so this subscription alone
            // does not keep the view model alive.
            EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
        }

        #endregion constructor

        #region public properties

        /// <summary>
        /// This stays null when the translator does not allow multiple translations, because
        /// InitLanguages returns before creating the collection.
        /// </summary>
        public ObservableCollection<MenuItem> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                RaisePropertyChanged(nameof(Languages));
            }
        }

        /// <summary>
        /// This also serves as the CanExecute of SelectLanguageCommand, so the language items are
        /// disabled whenever multiple translations are not allowed.
        /// </summary>
        public bool LanguagesEnabled => Translator.Instance.IsMultipleTranslationsAllowed;

        public bool BatchEnabled => !IsPluginMode;
        
        /// <summary>
        /// PropertyChanged is raised only when the value actually changes. RaiseCommandsCanExecute
        /// sets the value from FileMenuEnable.
        /// </summary>
        public bool IsShareMenuItemEnabled
        {
            get => _isShareMenuItemEnabled;
            set
            {
                if (_isShareMenuItemEnabled != value)
                {
                    _isShareMenuItemEnabled = value;
                    RaisePropertyChanged(nameof(IsShareMenuItemEnabled));
                }
            }
        }

        /// <summary>
        /// Последние каталоги.
        /// </summary>
        public ObservableCollection<MenuItem> OpenRecentCatalogs { get; private set; }

        /// <summary>
        /// Новый каталог.
        /// </summary>
        private DelegateCommand _newCatalogCommand;
        /// <summary>
        /// The ?? assignment stores the wrapped command the first time, so the bound menu item and
        /// RaiseCommandsCanExecute work with the same instance. Every command property below
        /// follows this pattern.
        /// </summary>
        public DelegateCommand NewCatalogCommand => 
            _newCatalogCommand ?? (_newCatalogCommand = _fileCommands.NewCatalogWithFolderDialog.ToDelegateCommand());

        /// <summary>
        /// Открыть каталог.
        /// </summary>
        private DelegateCommand _openCatalogCommand;
        public DelegateCommand OpenCatalogCommand =>
            _openCatalogCommand ?? (_openCatalogCommand = _fileCommands.OpenCatalog.ToDelegateCommand());

        /// <summary>
        /// Показать каталог в проводнике.
        /// </summary>
        private DelegateCommand _showCatalogInExplorerCommand;
        public DelegateCommand ShowCatalogInExplorerCommand =>
            _showCatalogInExplorerCommand ?? (_showCatalogInExplorerCommand = _fileCommands.ShowCatalogInExplorer.ToDelegateCommand());

        /// <summary>
        /// Открыть каталог из истории.
        /// </summary>
        /// <remarks>
        /// Тип строки - путь к открываюемому каталогу.
        /// </remarks>
        private DelegateCommand<string> _openCatalogFromHistoryCommand;
        public DelegateCommand<string> OpenCatalogFromHistoryCommand =>
            _openCatalogFromHistoryCommand ?? (_openCatalogFromHistoryCommand = _fileCommands.OpenCatalogFromHistory.ToDelegateCommand());

        /// <summary>
        /// Очистить список недавно открытых каталогов.
        /// </summary>
        private DelegateCommand _clearMenuCommand;
        public DelegateCommand ClearMenuCommand =>
            _clearMenuCommand ?? (_clearMenuCommand = _fileCommands.ClearCatalogsHistory.ToDelegateCommand());

        /// <summary>
        /// Открыть файлы.
        /// </summary>
        private DelegateCommand _openImagesCommand;
        public DelegateCommand OpenImagesCommand =>
            _openImagesCommand ?? (_openImagesCommand = _fileCommands.OpenImages.ToDelegateCommand());

        /// <summary>
        /// Экспорт.
        /// </summary>
        private DelegateCommand _exportCommand;
        public DelegateCommand ExportCommand =>
            _exportCommand ?? (_exportCommand = _commonFileCommands.Export.ToDelegateCommand());

        /// <summary>
        /// Плагины.
        /// </summary>
        private DelegateCommand _pluginCommand;
        public DelegateCommand PluginCommand =>
            _pluginCommand ?? (_pluginCommand = _fileCommands.ShowPluginManager.ToDelegateCommand());

        /// <summary>
        /// Смена языка.
        /// </summary>
        private DelegateCommand<CultureInfo> _selectLanguageCommand;
        /// <summary>
        /// This command is built locally rather than taken from a command manager. Its CanExecute
        /// ignores the culture argument and only reads LanguagesEnabled.
        /// </summary>
        public DelegateCommand<CultureInfo> SelectLanguageCommand =>
            _selectLanguageCommand ?? (_selectLanguageCommand = new DelegateCommand<CultureInfo>(SelectLanguageCommandExecute, (ci) => LanguagesEnabled));

        /// <summary>
        /// Настройки.
        /// </summary>
        private DelegateCommand _preferencesCommand;
        public DelegateCommand PreferencesCommand =>
            _preferencesCommand ?? (_preferencesCommand = _fileCommands.ShowPreferences.ToDelegateCommand());

        /// <summary>
        /// Печать.
        /// </summary>
        private DelegateCommand _printCommand;
        public DelegateCommand PrintCommand =>
            _printCommand ?? (_printCommand = _commonFileCommands.Print.ToDelegateCommand());

        /// <summary>
        /// Выход.
        /// </summary>
        private DelegateCommand _exitCommand;
        public DelegateCommand ExitCommand =>
            _exitCommand ?? (_exitCommand = _commonFileCommands.Close.ToDelegateCommand());

        /// <summary>
        /// Покупка.
        /// </summary>
        private DelegateCommand _purchaseCommand;
        /// <summary>
        /// No CanExecute is given, so the purchase command can always be executed.
        /// </summary>
        public DelegateCommand PurchaseCommand =>
            _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute));

        /// <summary>
        /// Добавить папку.
        /// </summary>
        private DelegateCommand _addFolderCommand;
        public DelegateCommand AddFolderCommand =>
            _addFolderCommand ?? (_addFolderCommand = _fileCommands.OpenImagesFromFolder.ToDelegateCommand());

        #endregion public properties

        #region private methods

        /// <summary>
        /// Получить элементы открытия последних каталогов.
        /// </summary>
        /// <returns>Коллекцию элементов.</returns>
        private ObservableCollection<MenuItem> GetOpenRecentCatalogs()
        {
            // The history query is deferred, so file existence is checked only when the
            // ObservableCollection constructor enumerates it.
            var catalogHistoryDataModels = GetCatalogsHistory();
            var catalogHistoryMenuItems = catalogHistoryDataModels.Select(CreateMenuItem);
            return new ObservableCollection<MenuItem>(catalogHistoryMenuItems);
        }

        /// <summary>
        /// Получить модели данных истории каталогов.
        /// </summary>
        /// <returns>Модели данных.</returns>
        private IEnumerable<CatalogHistoryDataModel> GetCatalogsHistory()
        {
            var catalogsHistory = DAMSettings.CatalogsHistory;
            return GetCatalogsHistory(catalogsHistory);
        }

        private void InitLanguages()
        {
            if (!Translator.Instance.IsMultipleTranslationsAllowed)
                return;
            var currentCI = Translator.Instance.GetCurrentCulture();
            Languages = new ObservableCollection<MenuItem>();
            // Each culture becomes a checkable item whose native name is shown with its first
            // letter in upper case. Only the culture equal to the current one starts checked.
            foreach (var ci in Translator.Instance.GetCultureInfos())
            {
                Languages.Add(new MenuItem
                {
                    Header = ci.NativeName.ToFirstLetterUppercaseString(),
                    IsChecked = Equals(ci, currentCI),
                    Command = SelectLanguageCommand,
                    CommandParameter = ci,
                });
            }
        }


        /// <summary>
        /// Инициализация команд.
        /// </summary>
        private void InitCommands()
        {
            _commonFileCommands = _commonMediatorContainer.FilesCommands;
            _fileCommands = _damMediatorContainer.DamFilesCommands;
            _nodeCommands = _damMediatorContainer.NodeCommands;
        }

        /// <summary>
        /// Команда инициализации смены языка приложения.
        /// </summary>
        /// <param name="culture">Культура в которую будет осуществляться смена языка.</param>
        private void SelectLanguageCommandExecute(CultureInfo culture)
        {
            // A null parameter does nothing, leaving the check marks and the saved culture
            // unchanged.
            if (culture == null)
                return;
            foreach (var menuItem in Languages)
            {
                // This checks exactly the item whose parameter equals the chosen culture and
                // unchecks the rest, so the items behave like a radio group.
                menuItem.IsChecked = Equals(menuItem.CommandParameter, culture);
            }
            // The culture is only saved here. The displayed language changes after a restart, as
            // the following message tells the user.
            Translator.Instance.SaveCulture(culture);
            DialogCreator.MessageBox.Show("The language will be changed after you restart the application".Translate());
        }

        /// <summary>
        /// Получить Модели данных истории каталогов.
        /// </summary>
        /// <param name="catalogsHistoryList">Лист путей каталогов.</param>
        /// <returns>Модели данных истории каталогов.</returns>
        private IEnumerable<CatalogHistoryDataModel> GetCatalogsHistory(List<string> catalogsHistoryList)
        {
            // A null list is treated as empty. Empty paths and paths to missing files are dropped,
            // and Reverse puts the last stored path first. For example, [a.cat, gone.cat, b.cat]
            // with gone.cat missing yields b.cat, then a.cat.
            var res = (catalogsHistoryList ?? Enumerable.Empty<string>())
                .Where(CanCreateHistoryDataModel)
                .Select(CreateHistoryDataModel)
                .Reverse();
            return res;
        }

        /// <summary>
        /// Проверка возможности создания элемента коллекции.
        /// </summary>
        /// <param name="path">Полный путь до каталога.</param>
        /// <returns>Возможно ли создание экземпляра модели данных.</returns>
        private bool CanCreateHistoryDataModel(string path)
        {
            // File.Exists is used, so a history entry must name a file; a directory path is
            // rejected.
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>
        /// Создание модели данных истории каталога.
        /// </summary>
        /// <param name="catalogPath">Полный путь до каталога.</param>
        /// <returns>Модель данных истории каталога.</returns>
        private CatalogHistoryDataModel CreateHistoryDataModel(string catalogPath)
        {
            // The display name is the last path segment, so Catalogs/Main.cat is shown as
            // Main.cat.
            return new CatalogHistoryDataModel(catalogPath, Path.GetFileName(catalogPath));
        }

        /// <summary>
        /// Обработка изменения списка истории катлогов.
        /// </summary>
        /// <param name="catalogsHistory">История каталогов.</param>
        private void OnCatalogsHistoryCollectionChanged(List<string> catalogsHistory)
        {
            var catalogHistoryDataModels = GetCatalogsHistory(catalogsHistory);

            // The existing collection is refilled instead of replaced, because the
            // OpenRecentCatalogs setter raises no change notification and bindings keep the
            // original instance.
            OpenRecentCatalogs.Clear();
            OpenRecentCatalogs.AddRange(catalogHistoryDataModels.Select(CreateMenuItem));
        }

        protected override void RaiseCommandsCanExecute()
        {
            // The share item's state follows FileMenuEnable each time the commands are
            // re-evaluated.
            IsShareMenuItemEnabled = FileMenuEnable;

            // The language, preferences and purchase commands are not re-queried here.
            OpenImagesCommand.RaiseCanExecuteChanged();
            AddFolderCommand.RaiseCanExecuteChanged();
            ClearMenuCommand.RaiseCanExecuteChanged();
            ShowCatalogInExplorerCommand.RaiseCanExecuteChanged();
            PluginCommand.RaiseCanExecuteChanged();
            NewCatalogCommand.RaiseCanExecuteChanged();
            OpenCatalogCommand.RaiseCanExecuteChanged();
            OpenCatalogFromHistoryCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            PrintCommand.RaiseCanExecuteChanged();
            ExitCommand.RaiseCanExecuteChanged();
        }

        private void PurchaseCommandExecute()
        {
            // The event carries no payload; its subscribers decide how to show the purchase view.
            EventAggregator.GetEvent<ShowPurchase>().Publish();
        }

        private MenuItem CreateMenuItem(CatalogHistoryDataModel historyDataModel)
        {
            // The item shows only the file name but passes the full path, which
            // OpenCatalogFromHistoryCommand receives as its argument.
            return new MenuItem
            {
                Header = historyDataModel.FileName,
                Command = OpenCatalogFromHistoryCommand,
                CommandParameter = historyDataModel.Path
            };
        }

        /// <summary>
        /// Действия при навигации модуля.
        /// </summary>
        /// <param name="navigationToViewMode">Режим отображаемой вкладки.</param>
        private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
        {
            // Base handling runs first. Only Purchase and Training change PurchaseVisible; every
            // other view keeps its previous value.
            base.OnNavigationToModule(navigationToViewMode);
            if (navigationToViewMode == NavigationToViewEnum.Purchase)
                PurchaseVisible = true;
            else if (navigationToViewMode == NavigationToViewEnum.Training)
                PurchaseVisible = false;

            // Outside Settings, adding images requires at least one project; on Settings it is
            // off. In both cases FileMenuEnable must also be true.
            IsAddImagesToProjectEnabled = navigationToViewMode != NavigationToViewEnum.Settings && !_projectsStorage.Projects.IsNullOrEmpty() && FileMenuEnable;
            // Unlike adding images, the project file items need no existing project. On any view
            // other than Settings they follow FileMenuEnable alone.
            IsInProjectsFileMenuItemsEnabled = navigationToViewMode != NavigationToViewEnum.Settings && FileMenuEnable;
            // Export is gated by ImageMenuEnable rather than FileMenuEnable, so on the same view
            // it can differ from the two flags above. On Settings all three flags are false.
            IsExportEnabled = navigationToViewMode != NavigationToViewEnum.Settings && ImageMenuEnable;
        }

        #endregion private methods
    }
}
