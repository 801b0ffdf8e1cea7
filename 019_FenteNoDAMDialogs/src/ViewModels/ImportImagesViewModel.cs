/*
 * Backs the image-import dialog, with a source folder chosen in a WinForms folder browser, a
 * destination folder node, an import action and a folder-organization option. The constructor
 * fills both option lists from enum descriptions, preselects the node that matches the manager's
 * current node, and sets the defaults. ImportCommand is enabled only while FolderPath is
 * non-empty. SelectDirectoryName re-evaluates that state after each browse. Executing the import
 * closes the window and starts an asynchronous import through a resolved IImageImportingManager.
 * The single-node constructor reuses the list constructor and then sets IsImportToSpecificNode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Infrastructure.Enums.Import;
using FenteNo.DAM.Infrastructure.Helpers;
using Unity;

namespace FenteNo.DAM.Dialogs.ViewModels;

public class ImportImagesViewModel : ObservableItem
{
    #region Private Fields

    private string _folderPath;
    /// <summary>
    /// Each pair holds an enum value and its display text, and the selected-type properties below
    /// hold only the key.
    /// </summary>
    private ObservableCollection<KeyValuePair<ImportImageActionType, string>> _importImageActions;
    private ObservableCollection<KeyValuePair<OrganizeFoldersType, string>> _organizeFoldersTypes;
    private ObservableCollection<NodeItemViewModel> _referenceFolders;
    private ImportImageActionType _selectedImportImageActionType;
    private OrganizeFoldersType _selectedOrganizeFoldersType;
    private NodeItemViewModel _selectedFolder;
    private bool _isImportToSpecificNode;
    private bool _isIncludeSubfolders;

    private DelegateCommand _selectFolderCommand;
    private DelegateCommand<Window> _cancelCommand;
    private DelegateCommand<Window> _exportCommand;

    #endregion

    #region Public Properties

    public string FolderPath
    {
        get => _folderPath;
        set
        {
            _folderPath = value;
            RaisePropertyChanged(nameof(FolderPath));
        }
    }

    public ObservableCollection<NodeItemViewModel> ReferenceFolders
    {
        get => _referenceFolders;
        set
        {
            _referenceFolders = value;
            RaisePropertyChanged(nameof(ReferenceFolders));
        }
    }

    public NodeItemViewModel SelectedFolder
    {
        get => _selectedFolder;
        set
        {
            _selectedFolder = value;
            RaisePropertyChanged(nameof(SelectedFolder));
        }
    }

    public ObservableCollection<KeyValuePair<ImportImageActionType, string>> ImportImageActions
    {
        get => _importImageActions;
        set
        {
            _importImageActions = value;
            RaisePropertyChanged(nameof(ImportImageActions));
        }
    }

    public ImportImageActionType SelectedImportImageActionType
    {
        get => _selectedImportImageActionType;
        set
        {
            _selectedImportImageActionType = value;
            RaisePropertyChanged(nameof(SelectedImportImageActionType));
        }
    }

    public ObservableCollection<KeyValuePair<OrganizeFoldersType, string>> OrganizeFoldersTypes
    {
        get => _organizeFoldersTypes;
        set
        {
            _organizeFoldersTypes = value;
            RaisePropertyChanged(nameof(OrganizeFoldersTypes));
        }
    }

    public OrganizeFoldersType SelectedOrganizeFoldersType
    {
        get => _selectedOrganizeFoldersType;
        set
        {
            _selectedOrganizeFoldersType = value;
            RaisePropertyChanged(nameof(SelectedOrganizeFoldersType));
        }
    }

    public bool IsImportToSpecificNode
    {
        get => _isImportToSpecificNode;
        private set
        {
            _isImportToSpecificNode = value;
            RaisePropertyChanged(nameof(IsImportToSpecificNode));
        }
    }

    public bool IsIncludeSubfolders
    {
        get => _isIncludeSubfolders;
        set
        {
            _isIncludeSubfolders = value;
            RaisePropertyChanged(nameof(IsIncludeSubfolders));
        }
    }

    /// <summary>
    /// Commands are created lazily on first access and cached in their fields.
    /// </summary>
    public DelegateCommand SelectFolderCommand =>
        _selectFolderCommand ??= new DelegateCommand(SelectFolderCommandExecute);

    public DelegateCommand<Window> CancelCommand =>
        _cancelCommand ??= new DelegateCommand<Window>(CancelCommandExecute);

    /// <summary>
    /// ImportCommand is backed by the _exportCommand field and gated by ExportCommandCanExecute.
    /// </summary>
    public DelegateCommand<Window> ImportCommand =>
        _exportCommand ??= new DelegateCommand<Window>(ImportCommandExecute, ExportCommandCanExecute);

    #endregion

    #region Construstor

    public ImportImagesViewModel(List<NodeItemViewModel> nodeItemsList, INodeManager nodeManager)
    {
        nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));

        ImportImageActions = EnumDescriptionHelper<ImportImageActionType>.ToObservable();
        OrganizeFoldersTypes = EnumDescriptionHelper<OrganizeFoldersType>.ToObservable();

        ReferenceFolders = new ObservableCollection<NodeItemViewModel>(nodeItemsList);

        // Prefers the entry whose Folder is the manager's current node, then the first entry. With
        // an empty list this gives null.
        SelectedFolder = ReferenceFolders.FirstOrDefault(x => x.Folder == nodeManager.CurrentNode)
                         ?? ReferenceFolders.FirstOrDefault();

        // The first listed action becomes the default; an empty list gives the enum's default
        // value.
        SelectedImportImageActionType = ImportImageActions.Select(x => x.Key).FirstOrDefault();
        // If KeepExistingFileStructure is not among the listed types, FirstOrDefault yields the
        // enum's default value instead.
        SelectedOrganizeFoldersType = OrganizeFoldersTypes.Select(x => x.Key)
            .FirstOrDefault(x => x == OrganizeFoldersType.KeepExistingFileStructure);
        // Subfolders are included unless the user turns this off.
        IsIncludeSubfolders = true;
    }

    /// <summary>
    /// The chained constructor runs first, so IsImportToSpecificNode is set after all the other
    /// defaults.
    /// </summary>
    public ImportImagesViewModel(NodeItemViewModel nodeItem, INodeManager nodeManager) : this(
        nodeItem.ToSingleItemList(), nodeManager)
    {
        IsImportToSpecificNode = true;
    }

    #endregion

    #region Command realization

    private void SelectFolderCommandExecute()
    {
        SelectDirectoryName();
    }

    private void SelectDirectoryName()
    {
        var folderBrowserDialog = new FolderBrowserDialog();

        // Cancelling the browser keeps the previous FolderPath.
        if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            FolderPath = folderBrowserDialog.SelectedPath;

        // The FolderPath setter does not refresh the command, so this call is what enables Import
        // once a path is chosen.
        ImportCommand.RaiseCanExecuteChanged();
    }

    private void CancelCommandExecute(Window window)
    {
        window.Close();
    }

    private void ImportCommandExecute(Window window)
    {
        // The window closes before the import starts, and the import is not awaited, so the
        // command returns at once.
        window.Close();

        var folderNodeForExport = SelectedFolder.Folder;
        IOContainer.Instance.Resolve<IImageImportingManager>()
            .ImportImagesAsync(FolderPath, folderNodeForExport, SelectedImportImageActionType, SelectedOrganizeFoldersType, IsIncludeSubfolders)
            .DontAwaitLogError();
    }

    private bool ExportCommandCanExecute(Window window)
    {
        // The command stays disabled while no source folder has been chosen.
        return !FolderPath.IsNullOrEmpty();
    }

    #endregion
}
