// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// The engine's copy of the render settings.
    /// </summary>
    public struct RenderConfig
    {
        public bool UseFullResolution;
    }
}
