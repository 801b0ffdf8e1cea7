/*
 * Preset saving: a check that a preset can be saved, asynchronous creation of a new user preset
 * with its image, and a save by name.
 */
using Common.Infrastructure.Images;
using TalleLin.Core.Templates.Models;
using System.Threading.Tasks;

namespace TalleLin.Core.Templates.Interfaces;

public interface IPresetSaver
{
    bool CheckCanSaveTemplate(INewPresetModel template);

    Task<INewPresetModel> SaveNewUserTemplateAsync(string name, LazyImageControl lazyImage);

    void SaveUserTemplate(string name);
}
