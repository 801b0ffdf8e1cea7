/*
 * Selectable import menu entry that adds an icon path and an automation id to the base name and
 * command; the path is set once in the constructor through SetProperty and can't be changed from
 * outside.
 */
using Prism.Commands;

namespace TalleLin.UI.ViewModels.LeftPanel.Import
{
    public class ImportMenuItem : Common.UI.DataModels.SelectableMenuItem
    {
        #region Fields

        private string _imagePath;

        #endregion

        #region Properties

        public string ImagePath
        {
            get => _imagePath;
            private set => SetProperty(ref _imagePath, value);
        }

        #endregion

        #region Initialization

        public ImportMenuItem(string name, DelegateCommand command, string imagePath, string automationId)
            : base(name, command)
        {
            ImagePath = imagePath;
            AutomationID = automationId;
        }
        #endregion
    }
}
