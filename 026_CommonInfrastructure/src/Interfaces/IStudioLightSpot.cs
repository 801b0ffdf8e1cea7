using System.Windows;
using System.Windows.Media;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// One light of the studio light: its number, colour, place on the image (0..1) and state.
    /// </summary>
    public interface IStudioLightSpot
    {
        int Index { get; }

        Color Color { get; }

        Point RelativePosition { get; }

        bool IsSelected { get; }

        bool IsHidden { get; }
    }
}
