#region using

using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Primitives;
using CyraTo;
using FenteNo.DAM.Infrastructure.Common;
using System;
using System.Threading.Tasks;

#endregion using

namespace FenteNo.DAM.AppBase.Models
{
    /// <summary>
    /// This class is used to initialize the application.
    /// </summary>
    public class AppInitializerModel
    {
        #region private_vars

        /// <summary>
        /// Is MIPL initialized
        /// </summary>
        private volatile bool _isMiplInited = false;

        #endregion private_vars

        #region public_methods

        /// <summary>
        /// Initialize the MIPL .
        /// </summary>
        /// <param name="pathsProvider"><see cref="DAMPathsProvider"/></param>
        /// <param name="applicationIDEnum"><see cref="ApplicationIDEnum"/></param>
        /// <param name="captureSentryMessage"><see cref="Action{T1, T2, T3}"/></param>
        public void InitMipl(DAMPathsProvider pathsProvider, ApplicationIDEnum applicationIDEnum, Action<string, int, string> captureSentryMessage)
        {
            // The context is chosen before the background task starts; only PhotoshopPro runs the
            // engine as a plugin, and every other product, including unknown values, gets the
            // standalone context.
            MiplContext miplContext = GetMiplContext(applicationIDEnum);

            // Initialization runs on a thread-pool thread and the caller blocks on Wait, so
            // InitMipl returns only after Initialize finishes; an exception thrown inside surfaces
            // here wrapped in an AggregateException.
            Task miplInitTask = Task.Run(() =>
            {
                var result = MiplInit.Initialize(miplContext, pathsProvider.GetAppSettingsFolder(), captureSentryMessage);
                // The flag becomes true only for Success; any other error code leaves it false,
                // which makes MiplTearDown skip TearDown and keeps CleanCache active.
                _isMiplInited = result == MiplInitErrorCode.Success ? true : false;
            });
            miplInitTask.Wait();
        }

        /// <summary>
        /// Get the state version of the MIPL.
        /// </summary>
        /// <returns>The version of the MIPL state</returns>
        public string GetMiplStateVersion()
        {
            return MiplInit.GetStateVersionString();
        }

        /// <summary>
        /// Set the ML run config.
        /// </summary>
        /// <param name="config"><see cref="ModelRunConfig"/></param>
        public static void SetMLRunConfig(ModelRunConfig config)
        {
            MiplInit.SetMLRunConfig(config);
        }

        /// <summary>
        /// Set the render config.
        /// </summary>
        /// <param name="config"><see cref="RenderConfig"/></param>
        public static void SetRenderConfig(RenderConfig config)
        {
            MiplInit.SetRenderConfig(config);
        }

        /// <summary>
        /// Clean the temp folder of mipl module.
        /// </summary>
        /// <param name="pathsProvider"><see cref="DAMPathsProvider"/></param>
        public void CleanCache(DAMPathsProvider pathsProvider)
        {
            // CleanCache only acts while the engine is not initialized; once a successful init
            // sets the flag, calling this does nothing until the process restarts, since no shown
            // path clears the flag.
            if (!_isMiplInited)
            {
                MiplInit.CleanCache(pathsProvider.GetAppSettingsFolder());
            }
        }

        /// <summary>
        /// Clean up the MIPL.
        /// </summary>
        public void MiplTearDown()
        {
            // TearDown is called only after a successful init, so shutting down after a failed or
            // skipped init is a no-op.
            if (_isMiplInited)
            {
                MiplInit.TearDown();
            }
        }

        #endregion public_methods

        #region private_methods

        /// <summary>
        /// Get MIPL context.
        /// </summary>
        /// <param name="applicationIDEnum"><see cref="ApplicationIDEnum"/></param>
        /// <returns>Returns <see cref="MiplContext"/></returns>
        private MiplContext GetMiplContext(ApplicationIDEnum applicationIDEnum) => applicationIDEnum switch
        {
            ApplicationIDEnum.PhotoshopPro => MiplContext.PluginComponent,
            _ => MiplContext.ApplicationComponent,
        };

        #endregion  private_methods
    }
}
