namespace Common.Infrastructure.ImageProcessing.Layers
{
    public interface ILayerModel
    {
        string Id { get; }

        bool IsBaseLayer { get; }

        string GetLayerFileName();

        void SetHasMask(bool hasMask);
    }
}
