/*
 * Base for texture drop-down buttons that keeps the title and selection in step with a texture
 * model. On each model value change, it rebuilds the title from the texture's name (falling back
 * to HeaderText), updates the selection and passes the change on through TextureChanged.
 * OnUpdateItems rebuilds the menu only when the model reports changed custom items.
 */
using FenteNo.Filters.Helpers;
using FenteNo.Filters.ViewModels.BaseEffects;
using System;
using Common.Core.DataModels;
using Common.Infrastructure.Extensions;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures;

public abstract class TexturesViewModel : DropDownButtonViewModel
{
    public abstract string HeaderText { get; }
    public ITexturesModel Model { get; }
    public abstract bool IsTextureObjectSelected { get; }

    protected abstract void ResetSelections();
    protected abstract void UpdateSelection(string textureName);

    public event Action<ResourceInfo>? TextureChanged;

    protected TexturesViewModel(ITexturesModel model)
    {
        Model = model;
        Model.ValueChanged += OnValueChanged;
        // Called from this base constructor, so overrides of HeaderText and UpdateSelection run
        // before a derived constructor body has set its fields.
        UpdateHeader();
    }

    public virtual void PreloadThumbnails()
    {
    }

    public virtual void UpdateModel()
    {
    }

    private void OnValueChanged(ResourceInfo resourceInfo)
    {
        UpdateHeader();
        TextureChanged?.Invoke(resourceInfo);
    }

    internal void Reset()
    {
        UpdateHeader();
        ResetSelections();
    }

    protected void UpdateHeader()
    {
        string textureName = Model.TextureName;
        Title = textureName.GetName() ?? HeaderText;
        UpdateSelection(textureName);
    }

    protected override async void OnUpdateItems()
    {
        if (await Model.CheckIsCustomItemsChangedAsync())
        {
            ResetMenuItems();
        }
    }
}
