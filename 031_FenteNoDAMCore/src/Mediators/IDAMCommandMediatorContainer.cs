/*
 * Groups the shared command managers in one place; it is fetched through
 * CommandMediatorContainer.Instance.GetMediator, and a handler is bound by reaching into a
 * manager's command, as RawJpgPairManager does with RawJpgPairCommands.
 */
using Common.Infrastructure.Mediators.CommandManagers;

namespace FenteNo.DAM.Core.Mediators
{
    public interface IDAMCommandMediatorContainer
    {
        AttributesCommandManager AttributesCommands { get; }

        ContentCommandManager ContentCommands { get; }

        DAMFilesCommandManager DamFilesCommands { get; }

        DAMHistoryCommandManager DamHistoryCommands { get; }

        GalleryCommandManager GalleryCommands { get; }

        NodeCommandManager NodeCommands { get; }

        PluginsCommandManager PluginsCommands { get; }

        PresetsCommandManager PresetsCommands { get; }

        RawJpgPairCommandManager RawJpgPairCommands { get; }
    }
}
