namespace Common.Core.Interfaces
{
    /// <summary>
    /// Video file help for the video view: the rotation to show a file with, and what to do when
    /// it cannot be played.
    /// </summary>
    public interface IVideoFilesHelper
    {
        void HandleVideoPlaybackError(string videoFilePath);

        int GetRotateAngle(string videoFilePath);
    }
}
