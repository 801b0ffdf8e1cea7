using System.Collections.ObjectModel;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;

namespace FenteNo.DAM.Library.ViewModels
{
    /// <summary>
    /// Colours the catalogue's root nodes along a gradient, the first node the upper colour and
    /// the last the lower one; each node hands its colour down to its children.
    /// </summary>
    public class CatalogNodesIconsColorManager
    {
        private const string UpperColor = "#FFB84D";
        private const string LowerColor = "#4D8BFF";

        private readonly IFilterIconsColorProvider _colorProvider;
        private readonly IDispatcher _dispatcher;

        public CatalogNodesIconsColorManager(IFilterIconsColorProvider colorProvider, IDispatcher dispatcher)
        {
            _colorProvider = colorProvider;
            _dispatcher = dispatcher;
        }

        public void ReinitColors(ReadOnlyObservableCollection<NodeViewModel> rootNodes)
        {
            var count = rootNodes.Count;
            for (var index = 0; index < count; index++)
            {
                var node = rootNodes[index];
                var color = _colorProvider.GetIconColor(new IconColor
                {
                    UpperColor = UpperColor,
                    LowerColor = LowerColor,
                    TotalCount = count,
                    Index = index
                });
                _dispatcher.Invoke(() => node.SetIconColor(color));
            }
        }
    }
}
