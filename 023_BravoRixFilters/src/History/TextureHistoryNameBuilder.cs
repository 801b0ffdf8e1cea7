using System.IO;
using Common.Infrastructure.Interfaces.History;
using FenteNo.Filters.Helpers;
using FenteNo.Filters.Models.Effects;

namespace BravoRix.Filters.History;

public class TextureHistoryNameBuilder : IHistoryNameBuilder
{
	private readonly string _filterName;
	private readonly ITextureDataModel _model;

	public TextureHistoryNameBuilder(string filterName, ITextureDataModel model)
	{
		_filterName = filterName;
		_model = model;
	}

	public string GetStepName()
	{
		// The texture's info is "category:name"; only the name is shown, e.g. "Sunset:dusk" gives
		// "dusk".
		var name = _model.OptionalDataInfo.GetName();
		if (!string.IsNullOrEmpty(name))
		{
			// Result looks like "Sky: dusk"; with no texture file the bare filter name is the step
			// name.
			return _filterName + ": " + name;
		}

		return _filterName;
	}
}
