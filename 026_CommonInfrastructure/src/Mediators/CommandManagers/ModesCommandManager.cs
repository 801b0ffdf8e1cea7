namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands of the editing modes: brush size and softness of clone and stamp and of
    /// erase, erase mode, crop rotation.
    /// </summary>
    public class ModesCommandManager
    {
        public MediatorCommand ChangeEraseMode { get; } = new MediatorCommand();

        public MediatorCommand CloneStampDone { get; } = new MediatorCommand();

        public MediatorCommand CropAspectRotate { get; } = new MediatorCommand();

        public MediatorCommand DecreaseBrushSizeCnS { get; } = new MediatorCommand();

        public MediatorCommand DecreaseBrushSizeErase { get; } = new MediatorCommand();

        public MediatorCommand DecreaseBrushSoftnessCnS { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSizeCnS { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSizeErase { get; } = new MediatorCommand();

        public MediatorCommand IncreaseBrushSoftnessCnS { get; } = new MediatorCommand();
    }
}
