/*
 * Immutable description of one export option: a title, the command to run, the ExportModesEnum
 * value it represents and an automation id, all fixed at construction.
 */
using Prism.Commands;
using TalleLin.UI.Enums;

namespace TalleLin.UI.DataModels
{
    public class ExportModeDataModel
    {
        public string Title { get; }
        public DelegateCommand Command { get; }
        public ExportModesEnum Mode { get; }

        public string AutomationId { get; }

        public ExportModeDataModel(string title, DelegateCommand command, ExportModesEnum mode, string automationId)
        {
            Title = title;
            Command = command;
            Mode = mode;
            AutomationId = automationId;
        }
    }
}
