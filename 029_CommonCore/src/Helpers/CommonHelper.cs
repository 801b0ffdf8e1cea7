using System.Diagnostics;

namespace Common.Core.Helpers
{
    public static class CommonHelper
    {
        /// <summary>
        /// Opens the folder in the system's file browser.
        /// </summary>
        public static void ShowInExplorer(string folderPath)
        {
            Process.Start(new ProcessStartInfo("explorer.exe", $"\"{folderPath}\"") { UseShellExecute = true });
        }
    }
}
