using System.Windows.Input;

namespace Common.Cursors.Helpers
{
    /// <summary>
    /// The cursors the tools share, made once.
    /// </summary>
    public class CursorHelper
    {
        public static CursorHelper Instance { get; } = new CursorHelper();

        private CursorHelper()
        {
        }

        /// <summary>
        /// The colour picker's cursor: a crosshair aims at the one pixel that is picked.
        /// </summary>
        public Cursor Picker { get; } = System.Windows.Input.Cursors.Cross;
    }
}
