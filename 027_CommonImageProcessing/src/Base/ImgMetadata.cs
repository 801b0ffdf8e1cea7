namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// What the engine knows of a layer's source image: whether it is monochrome, its ISO and
    /// the camera. The default value knows nothing (ISO 0, no camera).
    /// </summary>
    public readonly struct ImgMetadata
    {
        public ImgMetadata(bool isMonochrome, float iso, string cameraName, string cameraModel)
        {
            IsMonochrome = isMonochrome;
            ISO = iso;
            CameraName = cameraName;
            CameraModel = cameraModel;
        }

        public bool IsMonochrome { get; }

        public float ISO { get; }

        public string CameraName { get; }

        public string CameraModel { get; }
    }
}
