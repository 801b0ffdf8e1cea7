namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IHardwareHelper
    {
        /// <summary>
        /// An identifier of this user on this machine that stays the same across sessions.
        /// </summary>
        string GetUserHID();
    }
}
