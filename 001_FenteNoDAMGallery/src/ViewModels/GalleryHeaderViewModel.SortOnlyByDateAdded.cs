using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Gallery.ViewModels;

public partial class GalleryHeaderViewModel
{
	/// <summary>
	/// An import's images are shown in the order they were added, so its node offers no sorting.
	/// </summary>
	private void SetIsSortOnlyByDateAdded(CatalogNodeModel nodeModel)
	{
		IsSortOnlyByDateAdded = nodeModel is RecentImportNodeModel;
	}
}
