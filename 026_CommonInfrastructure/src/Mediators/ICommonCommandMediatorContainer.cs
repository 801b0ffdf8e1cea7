using Common.Infrastructure.Mediators.CommandManagers;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// One object through which all shared command groups are reached, so consumers take a single
    /// dependency instead of each manager.
    /// </summary>
    public interface ICommonCommandMediatorContainer
    {
        ContentCommandManager ContentCommands { get; }

        FilesCommandManager FilesCommands { get; }

        HistoryCommandManager HistoryCommands { get; }

        ImageCommandManager ImageCommands { get; }

        MaskCommandManager MaskCommands { get; }

        ModesCommandManager ModesCommands { get; }

        PanelsVisibilityCommandManager PanelsVisibilityCommands { get; }

        ProjectsCommandManager ProjectsCommand { get; }

        ToolsCommandManager ToolsCommands { get; }
    }
}
