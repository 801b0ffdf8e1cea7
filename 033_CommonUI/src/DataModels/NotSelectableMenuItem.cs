using System;
using Prism.Commands;

namespace Common.UI.DataModels
{
    /// <summary>
    /// A menu entry that runs an action (e.g. "Add Custom LUT File...") and stands for no value.
    /// </summary>
    public class NotSelectableMenuItem : SelectableMenuItem
    {
        public NotSelectableMenuItem(string name, Action command)
            : base(name, new DelegateCommand(command))
        {
        }
    }
}
