namespace Common.Core.Interfaces
{
    /// <summary>
    /// Checks a path that a file is to be written to and, when a file is there, finds the path to
    /// use instead (or overwriting it, as the user chooses, for this file or for all).
    /// </summary>
    public interface IPathValidator
    {
        /// <summary>
        /// True while the user's choice for a file that exists holds for the files after it.
        /// </summary>
        bool CanApplyToAll { get; set; }

        void ResetToDefault(bool isLightroomPlugin);

        bool ValidatePath(string path, ref string validPath, bool isPluginMode);

        bool ValidatePath(string path, out string validPath);
    }
}
