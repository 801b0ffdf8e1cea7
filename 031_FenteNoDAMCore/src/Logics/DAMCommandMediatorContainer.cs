using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using FenteNo.DAM.Core.Mediators;

namespace FenteNo.DAM.Core.Logics
{
    /// <summary>
    /// The application's one set of command managers. It serves both the common and the DAM
    /// lookups, so registering it once with CommandMediatorContainer lets the parts that plug in
    /// actions and the views that run them meet on the same commands.
    /// </summary>
    public class DAMCommandMediatorContainer : ICommonCommandMediatorContainer, IDAMCommandMediatorContainer
    {
        public ContentCommandManager ContentCommands { get; } = new ContentCommandManager();

        public FilesCommandManager FilesCommands { get; } = new FilesCommandManager();

        public HistoryCommandManager HistoryCommands { get; } = new HistoryCommandManager();

        public ImageCommandManager ImageCommands { get; } = new ImageCommandManager();

        public MaskCommandManager MaskCommands { get; } = new MaskCommandManager();

        public ModesCommandManager ModesCommands { get; } = new ModesCommandManager();

        public PanelsVisibilityCommandManager PanelsVisibilityCommands { get; } = new PanelsVisibilityCommandManager();

        public ProjectsCommandManager ProjectsCommand { get; } = new ProjectsCommandManager();

        public ToolsCommandManager ToolsCommands { get; } = new ToolsCommandManager();

        public AttributesCommandManager AttributesCommands { get; } = new AttributesCommandManager();

        public DAMFilesCommandManager DamFilesCommands { get; } = new DAMFilesCommandManager();

        public DAMHistoryCommandManager DamHistoryCommands { get; } = new DAMHistoryCommandManager();

        public GalleryCommandManager GalleryCommands { get; } = new GalleryCommandManager();

        public NodeCommandManager NodeCommands { get; } = new NodeCommandManager();

        public PluginsCommandManager PluginsCommands { get; } = new PluginsCommandManager();

        public PresetsCommandManager PresetsCommands { get; } = new PresetsCommandManager();

        public RawJpgPairCommandManager RawJpgPairCommands { get; } = new RawJpgPairCommandManager();
    }
}
