/*
 * Declares no members, so any settings object can be passed to LoadControlSettings.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IControlSettings
    {
    }
}
