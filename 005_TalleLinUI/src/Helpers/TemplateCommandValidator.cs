/*
 * Decides whether preset commands are available for a template model. The asynchronous checks
 * first read the model's changed flag, then branch on the preset type: Manual and AI presets must
 * be unchanged, and editing also requires the model not to be editing already. Any other preset
 * type is judged on the editing state alone, and a null model always yields false.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.Helpers;

internal class TemplateCommandValidator : ITemplateCommandValidator
{
	public bool CanRename(INewPresetModel templateModel)
	{
		return true;
	}

	public bool CanSaveAs(INewPresetModel templateModel)
	{
		return true;
	}

	public async Task<bool> CanReviewAsync(INewPresetModel templateModel)
	{
		bool result = false;
		if (templateModel != null)
		{
			bool isChanged = await templateModel.GetIsChangedAsync().FreeContext();
			switch (templateModel.PresetType)
			{
			case PresetType.Manual:
			case PresetType.AI:
				// A changed Manual or AI preset cannot be reviewed until its changes are gone.
				result = !isChanged;
				break;
			default:
				// Other preset types can be reviewed whether changed or not.
				result = true;
				break;
			}
		}
		return result;
	}

	public bool CanEdit(INewPresetModel templateModel)
	{
		return true;
	}

	public async Task<bool> CanEditAsync(INewPresetModel templateModel)
	{
		bool result = false;
		if (templateModel != null)
		{
			bool isChanged = await templateModel.GetIsChangedAsync().FreeContext();
			switch (templateModel.PresetType)
			{
			case PresetType.Manual:
			case PresetType.AI:
				// Both conditions must hold; for example, an unchanged preset that is already
				// editing still gives false.
				result = !isChanged && !templateModel.IsEditing();
				break;
			default:
				result = !templateModel.IsEditing();
				break;
			}
		}
		return result;
	}
}
