using System.IO;
using Common.Infrastructure.Interfaces.History;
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
		// Only the file name without folder or extension is shown, e.g. "C:\skies\dusk.jpg" gives
		// "dusk".
		var name = Path.GetFileNameWithoutExtension(_model.OptionalDataInfo);
		if (!string.IsNullOrEmpty(name))
		{
			// Result looks like "Sky: dusk"; with no texture file the bare filter name is the step
			// name.
			return _filterName + ": " + name;
		}

		return _filterName;
	}
}
