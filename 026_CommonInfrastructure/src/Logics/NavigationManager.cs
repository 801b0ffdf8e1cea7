using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// The program's navigation between modules. It keeps the current module and the modules shown
    /// before it, and starts each navigation by awaiting the NavigationStarted subscribers in turn
    /// (the main navigation model, which switches the view), so a navigation's task ends when its
    /// view is shown. The current module changes before the subscribers run, so code that does not
    /// await a navigation already reads the module it asked for. Instance is the object the start's
    /// container hands out as INavigationManager and INavigationSynchronizer, for callers that have
    /// no container.
    /// </summary>
    public class NavigationManager : INavigationManager, INavigationSynchronizer
    {
        /// <summary>
        /// The crop tool's module and the crop views. ProCrop is not one of them: every tool
        /// returns to it when it collapses.
        /// </summary>
        private static readonly HashSet<NavigationToViewEnum> CropModes = new()
        {
            NavigationToViewEnum.Crop,
            NavigationToViewEnum.CropNRotate,
            NavigationToViewEnum.RotateCrop,
            NavigationToViewEnum.AdjustModeCropView,
        };

        /// <summary>
        /// Modules in which the user paints on the image with a brush: brushes, erasers, clone and
        /// stamp, mask refinement and the brush-moved texture.
        /// </summary>
        private static readonly HashSet<NavigationToViewEnum> BrushModes = new()
        {
            NavigationToViewEnum.AirBrush,
            NavigationToViewEnum.Brush,
            NavigationToViewEnum.BrushEdit,
            NavigationToViewEnum.BrushMask,
            NavigationToViewEnum.BrushMaskingView,
            NavigationToViewEnum.BrushMove,
            NavigationToViewEnum.MaskBrush,
            NavigationToViewEnum.RefinementsBrush,
            NavigationToViewEnum.EditRefineMask,
            NavigationToViewEnum.Paint,
            NavigationToViewEnum.Erase,
            NavigationToViewEnum.EditErase,
            NavigationToViewEnum.MaskErase,
            NavigationToViewEnum.CloneStamp,
            NavigationToViewEnum.CloneAndStamp,
        };


        private readonly object _sync = new();
        private readonly Stack<NavigationToViewEnum> _previousModules = new();
        private NavigationToViewEnum _currentModule = NavigationToViewEnum.None;

        /// <summary>
        /// False before the first navigation and after InitManager: the module shown then (none,
        /// or the licence screens) is not one to go back to.
        /// </summary>
        private bool _isCurrentModuleKept;

        public static NavigationManager Instance { get; } = new NavigationManager();

        /// <summary>
        /// Raised at the start of every navigation with the module navigated to; the navigation
        /// awaits each subscriber's task in subscription order.
        /// </summary>
        public event Func<NavigationToViewEnum, Task> NavigationStarted;

        public NavigationToViewEnum GetCurrentModule()
        {
            lock (_sync)
            {
                return _currentModule;
            }
        }

        public bool IsCurrentModule(NavigationToViewEnum module) => GetCurrentModule() == module;

        public bool IsNotCropMode() => !CropModes.Contains(GetCurrentModule());

        public bool IsBrushMode() => BrushModes.Contains(GetCurrentModule());

        public bool IsInMaskMode() => MaskModesManager.Instance.IsMaskMode(GetCurrentModule());

        /// <summary>
        /// Called once the licence is checked: the modules shown so far are forgotten, so going
        /// back never returns to the sign-in or licence screens. The current module stays current.
        /// </summary>
        public void InitManager()
        {
            lock (_sync)
            {
                _previousModules.Clear();
                _isCurrentModuleKept = false;
            }
        }

        /// <summary>
        /// Makes the module current and shows it. The module it leaves becomes the one to go back
        /// to, unless it is the same module.
        /// </summary>
        public Task NavigateToModuleAsync(NavigationToViewEnum module)
        {
            lock (_sync)
            {
                if (_isCurrentModuleKept && _currentModule != module)
                {
                    _previousModules.Push(_currentModule);
                }

                _currentModule = module;
                _isCurrentModuleKept = true;
            }

            return RaiseNavigationStartedAsync(module);
        }

        /// <summary>
        /// Goes back to the module shown before the current one; with none to go back to, nothing
        /// happens.
        /// </summary>
        public Task NavigateToPreviousModuleAsync()
        {
            NavigationToViewEnum previous;
            lock (_sync)
            {
                if (_previousModules.Count == 0)
                {
                    return Task.CompletedTask;
                }

                previous = _previousModules.Pop();
                _currentModule = previous;
            }

            return RaiseNavigationStartedAsync(previous);
        }

        /// <summary>
        /// Leaves a brush mode for the last module shown before brush modes were entered, or for
        /// the filter view when there is none. Outside brush modes nothing happens.
        /// </summary>
        public Task ExitBrushModeAsync()
        {
            NavigationToViewEnum target = NavigationToViewEnum.Filter;
            lock (_sync)
            {
                if (!BrushModes.Contains(_currentModule))
                {
                    return Task.CompletedTask;
                }

                while (_previousModules.Count > 0)
                {
                    var previous = _previousModules.Pop();
                    if (!BrushModes.Contains(previous))
                    {
                        target = previous;
                        break;
                    }
                }

                _currentModule = target;
                _isCurrentModuleKept = true;
            }

            return RaiseNavigationStartedAsync(target);
        }

        private async Task RaiseNavigationStartedAsync(NavigationToViewEnum module)
        {
            var subscribers = NavigationStarted;
            if (subscribers == null)
            {
                return;
            }

            foreach (Func<NavigationToViewEnum, Task> subscriber in subscribers.GetInvocationList())
            {
                Task started = subscriber(module);
                if (started != null)
                {
                    await started;
                }
            }
        }
    }
}
