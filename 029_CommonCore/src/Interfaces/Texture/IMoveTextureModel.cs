namespace Common.Core.Interfaces.Texture
{
    /// <summary>
    /// The model of the mode that moves a layer's texture; the overlays' image menu is handed it.
    /// </summary>
    public interface IMoveTextureModel
    {
    }
}
