using Common.Infrastructure.Enums;

namespace FenteNo.DAM.AppBase.Constants
{
    public static class DAMConstants
    {
        /// <summary>
        /// Where the image engine runs its machine-learning models when the graphics card may be
        /// used, and when it may not.
        /// </summary>
        public const ModelRunConfig AIRunConfigOnGPU = ModelRunConfig.Gpu;

        public const ModelRunConfig AIRunConfigOnCPU = ModelRunConfig.Cpu;
    }
}
