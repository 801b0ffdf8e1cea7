/*
 * Manages a cache directory under an app data path, and forwards engine teardown and render
 * configuration to native code.
 */
using System;
using System.IO;
using Common.ImageProcessing.Primitives;

namespace CyraTo {
    public partial class MiplInit
    {
        public static string GetCacheDirectory(string appData)
        {
            // For appData "data" this gives data/mipl/CacheDir, joined with the platform
            // separator. Creation errors are swallowed and the path is returned anyway.
            string cacheDirectory =
                Path.Combine(appData, "mipl", "CacheDir");

            try
            {
                Directory.CreateDirectory(cacheDirectory);
            }
            catch (Exception)
            {

            }

            return cacheDirectory;
        }

        public static void CleanCache(string appData)
        {
            // Getting the path creates the directory first, and then it is deleted recursively;
            // failures are ignored.
            string cacheDirectory = GetCacheDirectory(appData);
            try
            {
                Directory.Delete(
                    cacheDirectory,
                    true);
            }
            catch (Exception)
            {

            }
        }

        public static void TearDown()
        {
            NativeMethods.AimerTearDown();
        }

        public static void SetRenderConfig(Common.ImageProcessing.Primitives.RenderConfig config)
        {
            // The managed config is converted to its native form before the call.
            NativeMethods.AimerSetRenderConfig(NativeMethods.ToNativeRenderConfig(config));
        }

        private unsafe delegate void GetSentryDelegate(sbyte* message, uint code, sbyte* fingerprint);
    }
}
