using System;

namespace Common.Core.Interfaces.Textures
{
    /// <summary>
    /// The frame of a texture (an overlay) on the image, which the user selects and moves.
    /// </summary>
    public interface ITextureFrame
    {
        event Action<bool> SelectionChanged;

        void SetHighlighted(bool isHighlighted);

        void Select();

        void UnSelect();
    }
}
