// Stand-in for MediaInfoLib's StreamKind, written from the callers.
namespace MediaInfoLib;

/// <summary>
/// The kind of stream a field is asked of.
/// </summary>
public enum StreamKind
{
    General,
    Video,
    Audio,
    Text,
    Other,
    Image,
    Menu
}
