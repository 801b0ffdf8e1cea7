/*
 * Wraps a folder node for display in the destination list, with its name, its depth and a left
 * indent derived from that depth.
 */
using Common.MVVM;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Dialogs.ViewModels;

public class NodeItemViewModel : ObservableItem
{
    private const int MarginStep = 10;

    private string _name;
    private int _depth;
    private int _margin;

    public FolderNodeModel Folder { get; }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(nameof(Name));
        }
    }

    public int Depth
    {
        get => _depth;
        set
        {
            _depth = value;
            RaisePropertyChanged(nameof(Depth));
        }
    }

    public int Margin
    {
        get => _margin;
        set
        {
            _margin = value;
            RaisePropertyChanged(nameof(Margin));
        }
    }

    public NodeItemViewModel(FolderNodeModel folder, int depth)
    {
        Folder = folder;

        Name = folder.Name;
        Depth = depth;
        // Depth 1 gives an indent of 0 and depth 3 gives 20, so top-level nodes sit flush left.
        Margin = (depth - 1) * MarginStep;
    }
}
