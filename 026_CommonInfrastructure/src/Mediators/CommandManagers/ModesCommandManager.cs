namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared commands of the editing modes: brush size and softness of clone and stamp and of
    /// erase, erase mode, the crop tool (open, apply, discard) and its rotation.
    /// </summary>
    public class ModesCommandManager
    {
        public MediatorCommand ApplyCrop { get; } = new MediatorCommand();

        public MediatorCommand Crop { get; } = new MediatorCommand();

        public MediatorCommand DiscardCrop { get; } = new MediatorCommand();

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
