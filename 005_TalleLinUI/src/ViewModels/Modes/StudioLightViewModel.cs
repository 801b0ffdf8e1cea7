/*
 * Drives the studio-light canvas. It mirrors light spots announced by the lighting view (sender
 * Panel) and reports user actions on them back as Canvas events. OnNavigateToAsync attaches the
 * event-aggregator and render-manager handlers, and OnNavigateFromAsync detaches them, so the
 * handlers act only between those calls. Each spot keeps an image-relative position in 0..1 and an
 * on-screen position in control pixels; UpdateAbsolutePosition and UpdateRelativePosition convert
 * between the two through the render manager's image state. _countLights counts all lights, hidden
 * ones included, and together with the space key it decides whether a click may request a new
 * light.
 */
using Common.Core.Models.Zoom.Points;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.StudioLightEvents;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Common.UI.Events.KeyDownEvents;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace TalleLin.UI.ViewModels.Modes
{
    public class StudioLightViewModel : ObservableItem, INavigateAwareAsync
    {
        /// <summary>
        /// Limit checked by LightSpotsUpdated: once _countLights reaches 5, CanAddNewLightSpot
        /// becomes false.
        /// </summary>
        private const int MaxLightSpotCount = 5;

        private readonly IRenderManager _renderManager;
        private readonly IEventAggregator _eventAggregator;

        private IImageView _imageView;
        /// <summary>
        /// Counts hidden lights too, which have no item in LightSpots, so it can be larger than
        /// LightSpots.Count.
        /// </summary>
        private int _countLights;
        private bool _canAddNewLightSpot;
        /// <summary>
        /// While space is held, clicks request no new light; see LightSpotsUpdated.
        /// </summary>
        private bool _isSpaceKeyPressed;
        /// <summary>
        /// Grid size from the last ImageStateInfoChanged, used as clamp bounds. Until that first
        /// notification both are 0, so UpdateAbsolutePosition places every spot at (0, 0).
        /// </summary>
        private double _imageControlWidth;
        private double _imageControlHeight;
        private StudioLightSpotViewModel _selectedLightSpot;
        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;

        public StudioLightViewModel(IImageView imageView, IRenderManager renderManager, IEventAggregator eventAggregator)
        {
            _imageView = imageView;
            _renderManager = renderManager;
            _eventAggregator = eventAggregator;
            LightSpots = new ObservableCollection<StudioLightSpotViewModel>();
            // Subscribing before any item is added means every spot that enters LightSpots gets
            // its property and command handlers.
            LightSpots.CollectionChanged += OnLightSpotsCollectionChanged;
        }

        public IImageView ImageView
        {
            get => _imageView;
            set => SetProperty(ref _imageView, value);
        }

        public double ImageControlWidth
        {
            get => _imageControlWidth;
            set => SetProperty(ref _imageControlWidth, value);
        }

        public double ImageControlHeight
        {
            get => _imageControlHeight;
            set => SetProperty(ref _imageControlHeight, value);
        }

        public bool CanAddNewLightSpot
        {
            get => _canAddNewLightSpot;
            private set => SetProperty(ref _canAddNewLightSpot, value);
        }

        public ObservableCollection<StudioLightSpotViewModel> LightSpots { get; }

        public StudioLightSpotViewModel SelectedLightSpot
        {
            get => _selectedLightSpot;
            set
            {
                // Setting the same spot again publishes nothing. A null value is stored, but
                // RaiseLightSpotChanged drops the Selected event for it.
                if (value != _selectedLightSpot)
                {
                    SetProperty(ref _selectedLightSpot, value);
                    OnSelectedLightSpotChanged(value);
                }
            }
        }

        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand =>
            _mouseLeftButtonDownCommand ??= new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonDownCommandExecute);

        public Task OnNavigateToAsync()
        {
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            // Gives the image view control settings that mark the StudioLight control type.
            _imageView.ViewModel.LoadControlSettings(CreateControlSettings());
            _eventAggregator.GetEvent<LightSpotChanged>().Subscribe(OnLightSpotChanged);
            _eventAggregator.GetEvent<Initializing>().Subscribe(OnLightSpotsInitializing);
            _eventAggregator.GetEvent<SpaceKeyEvent>().Subscribe(OnSpaceKeyEvent);
            // Split compare is switched off for this mode and back on in OnNavigateFromAsync.
            // Quick compare and zoom are switched on.
            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            return Task.CompletedTask;
        }

        public Task OnNavigateFromAsync()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
            _eventAggregator.GetEvent<LightSpotChanged>().Unsubscribe(OnLightSpotChanged);
            _eventAggregator.GetEvent<Initializing>().Unsubscribe(OnLightSpotsInitializing);
            _eventAggregator.GetEvent<SpaceKeyEvent>().Unsubscribe(OnSpaceKeyEvent);
            return Task.CompletedTask;
        }

        private void OnImageStateInfoChanged(ImageStateInfo info)
        {
            // The grid size becomes the new clamp bound. Then every spot's on-screen position and
            // visibility are recomputed from its unchanged relative position.
            ImageControlWidth = info.ImagesGridSize.Width;
            ImageControlHeight = info.ImagesGridSize.Height;

            foreach (var lightSpot in LightSpots)
            {
                UpdateAbsolutePosition(lightSpot);
            }
        }

        private IControlSettings CreateControlSettings()
        {
            return new Common.Core.DataModels.ControlSettings(null)
            {
                ControlType = NavigationToViewEnum.StudioLight
            };
        }

        /// <summary>
        /// Only the point is sent, as image-relative coordinates. No local item is created; the
        /// spot appears when the lighting view answers with Added.
        /// </summary>
        private void OnMouseLeftButtonDownCommandExecute(MouseButtonEventArgs e)
        {
            if (CanAddNewLightSpot)
            {
                // e.Source is cast to IInputElement, so the click must come from an input element.
                // GetImagePoint then converts the element-relative point.
                var pos = e.GetPosition((IInputElement)e.Source);
                var pixelP = _renderManager.ImageState.GetImagePoint(pos);

                _eventAggregator.GetEvent<AddLightRequested>().Publish(pixelP.ToPoint());
            }
        }

        private void OnLightSpotsInitializing(StudioLightInitializingEventArgs e)
        {
            // Rebuilds the set from the snapshot. Hidden entries get no item but still count
            // below.
            LightSpots.Clear();

            foreach (var lightSpot in e.LightSpots.Where(i => !i.IsHidden))
            {
                var lightSpotViewModel = new StudioLightSpotViewModel
                {
                    Index = lightSpot.Index,
                    Color = lightSpot.Color,
                    RelativePosition = lightSpot.RelativePosition,
                };

                // Placing the spot before Add keeps this setup out of ItemPropertyChanged, whose
                // handler is attached only on Add.
                UpdateAbsolutePosition(lightSpotViewModel);

                LightSpots.Add(lightSpotViewModel);

                if (lightSpot.IsSelected)
                {
                    // This publishes a Selected event with Canvas as sender.
                    SelectedLightSpot = lightSpotViewModel;
                }
            }

            // Example: 3 visible and 1 hidden entries give _countLights = 4 but only 3 items.
            _countLights = e.LightSpots.Count();
            LightSpotsUpdated();
        }

        private void OnSpaceKeyEvent(bool isPressed)
        {
            _isSpaceKeyPressed = isPressed;

            LightSpotsUpdated();
        }

        private void LightSpotsUpdated()
        {
            LightSpots.ForEachNullSafe(x => x.CountLightPointsChanged(_countLights));
            // Example: with 5 lights, 5 < 5 is false and adding is blocked; with 4 lights and
            // space not held, adding is allowed.
            CanAddNewLightSpot = !_isSpaceKeyPressed && _countLights < MaxLightSpotCount;
        }

        private void OnLightSpotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var newItems = e.NewItems?.Cast<StudioLightSpotViewModel>() ?? Enumerable.Empty<StudioLightSpotViewModel>();
            foreach (var item in newItems)
            {
                // A weak handler for every property (empty name), so the spots do not keep this
                // view model alive through the subscription.
                PropertyChangedEventManager.AddHandler(item, ItemPropertyChanged, string.Empty);

                item.HideCommandExecuted += OnItemHideCommandExecuted;
                item.RemoveCommandExecuted += OnItemRemoveCommandExecuted;
            }
            var oldItems = e.OldItems?.Cast<StudioLightSpotViewModel>() ?? Enumerable.Empty<StudioLightSpotViewModel>();
            foreach (var item in oldItems)
            {
                // Once its handlers are gone, a removed spot's drags and menu commands no longer
                // publish anything.
                PropertyChangedEventManager.RemoveHandler(item, ItemPropertyChanged, string.Empty);

                item.HideCommandExecuted -= OnItemHideCommandExecuted;
                item.RemoveCommandExecuted -= OnItemRemoveCommandExecuted;
            }
        }

        private void OnSelectedLightSpotChanged(StudioLightSpotViewModel item)
        {
            RaiseLightSpotChanged(item, StudioLightSpotActions.Selected);
        }

        private void OnItemHideCommandExecuted(object sender, EventArgs e)
        {
            RaiseLightSpotChanged((StudioLightSpotViewModel)sender, StudioLightSpotActions.Hided);
        }

        private void OnItemRemoveCommandExecuted(object sender, EventArgs e)
        {
            RaiseLightSpotChanged((StudioLightSpotViewModel)sender, StudioLightSpotActions.Removed);
        }

        private void UpdateRelativePosition(StudioLightSpotViewModel lightSpot)
        {
            // A NaN on-screen coordinate skips the update and leaves the last relative position.
            if (double.IsNaN(lightSpot.Position.X) || double.IsNaN(lightSpot.Position.Y))
            {
                return;
            }

            var point = _renderManager.ImageState.GetImagePoint(lightSpot.Position).ToPoint();
            // Clamped so that a spot dragged past the image edge stays on the border; for example
            // X = 1.2 is stored as 1.
            point.X = Math.Clamp(point.X, 0, 1);
            point.Y = Math.Clamp(point.Y, 0, 1);
            lightSpot.RelativePosition = point;
        }

        private void UpdateAbsolutePosition(StudioLightSpotViewModel lightSpot)
        {
            if (double.IsNaN(lightSpot.RelativePosition.X) || double.IsNaN(lightSpot.RelativePosition.Y))
            {
                return;
            }

            // Converts back to control pixels and clamps to the grid; for example X = 900 in an
            // 800-wide grid becomes 800.
            var point = _renderManager.ImageState.GetPixelPointFromImagePoint((ImagePoint)lightSpot.RelativePosition);
            point.X = Math.Clamp(point.X, 0, ImageControlWidth);
            point.Y = Math.Clamp(point.Y, 0, ImageControlHeight);
            int imageWidth = _renderManager.ImageState.ImageStateInfo.ImagePixelSize.Width;
            int imageHeight = _renderManager.ImageState.ImageStateInfo.ImagePixelSize.Height;
            // Visibility is judged from the unclamped relative position against the visible image
            // rectangle in image pixels. A spot pinned to the edge by the clamp can therefore have
            // IsVisible false.
            lightSpot.IsVisible = IsPointInVisibleArea(imageWidth, imageHeight, lightSpot.RelativePosition, _renderManager.ImageState.GetVisibleImageRect());
            lightSpot.Position = point;
        }

        private bool IsPointInVisibleArea(int imageWidth, int imageHeight, Point relativePixelPoint, Common.ImageProcessing.Primitives.IntRect visibleImageRect)
        {
            int visR_left = visibleImageRect.X;
            int visR_top = visibleImageRect.Y;
            int visR_right = visR_left + visibleImageRect.Width;
            int visR_bottom = visR_top + visibleImageRect.Height;

            // Scales to image pixels. For example, 0.5 on a 4000-pixel-wide image gives 2000,
            // which is visible if the rectangle spans 1500..2500. Edges count as inside.
            double pointX = imageWidth * relativePixelPoint.X;
            double pointY = imageHeight * relativePixelPoint.Y;

            return pointX >= visR_left && pointX <= visR_right && pointY >= visR_top && pointY <= visR_bottom;
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (StudioLightSpotViewModel)sender;

            // Any other property leaves None, which RaiseLightSpotChanged does not publish.
            StudioLightSpotActions action = StudioLightSpotActions.None;
            switch (e.PropertyName)
            {
                case nameof(StudioLightSpotViewModel.IsDragging):
                    // The relative position is refreshed at both drag start and drag end, so
                    // MoveStarted and MoveFinished carry the current place.
                    UpdateRelativePosition(item);
                    action = item.IsDragging ? StudioLightSpotActions.MoveStarted : StudioLightSpotActions.MoveFinished;
                    break;
                case nameof(StudioLightSpotViewModel.Position):
                    // Position changes outside a drag, such as those set by
                    // UpdateAbsolutePosition, are not reported back.
                    if (item.IsDragging)
                    {
                        UpdateRelativePosition(item);
                        action = StudioLightSpotActions.Moved;
                    }

                    break;
                default:
                    break;
            }

            RaiseLightSpotChanged(item, action);
        }

        /// <summary>
        /// Only events sent by the lighting view are handled. Events this class publishes carry the
        /// Canvas sender type and are ignored here, which prevents feedback loops.
        /// </summary>
        private void OnLightSpotChanged(StudioLightSpotChangedEventArgs e)
        {
            if (e.Sender == StudioLightEventSenderTypes.Panel)
            {
                //ищем по совпадению Index - т.к. удалили его ранее, мы создаем новый элемент
                var lightSpot = LightSpots.FirstOrDefault(ls => ls.Index == e.LightSpot?.Index);

                // lightSpot is null when no item has that Index, and also when e.LightSpot is
                // null.
                switch (e.Action)
                {
                    case StudioLightSpotActions.Showed:
                    case StudioLightSpotActions.Added:
                        // An existing item with the same index is reused; otherwise a new one is
                        // created.
                        if (lightSpot == null)
                        {
                            lightSpot = new StudioLightSpotViewModel
                            {
                                Index = e.LightSpot!.Index,
                            };
                        }

                        lightSpot.Color = e.LightSpot!.Color;
                        lightSpot.RelativePosition = e.LightSpot.RelativePosition;
                        UpdateAbsolutePosition(lightSpot);

                        // For a reused item this prevents adding it to the collection twice.
                        if (!LightSpots.Contains(lightSpot))
                        {
                            LightSpots.Add(lightSpot);
                        }

                        if (e.LightSpot.IsSelected)
                        {
                            SelectedLightSpot = lightSpot;
                        }

                        // Only Added raises the count. Showed re-shows an existing spot, for example
                        // one that was hidden, which is already counted.
                        _countLights = e.Action == StudioLightSpotActions.Added ? _countLights + 1 : _countLights;
                        LightSpotsUpdated();
                        break;
                    case StudioLightSpotActions.Removed:
                    case StudioLightSpotActions.Hided:
                        // A hidden spot has no item but is still counted, so its Removed lowers
                        // the count too.
                        if (lightSpot == null && e.Action == StudioLightSpotActions.Hided)
                        {
                            break;
                        }

                        // For a Removed of a hidden spot, lightSpot is null and the collection is
                        // left unchanged.
                        LightSpots.Remove(lightSpot);
                        // Hided takes the item off screen but keeps it in the count. Only Removed
                        // lowers it.
                        _countLights = e.Action == StudioLightSpotActions.Removed ? _countLights - 1 : _countLights;
                        LightSpotsUpdated();
                        break;
                    case StudioLightSpotActions.Changed:
                        // Changed applies only the colour; the position and selection in the event
                        // are ignored.
                        if (lightSpot == null)
                        {
                            break;
                        }

                        lightSpot.Color = e.LightSpot!.Color;
                        break;
                    case StudioLightSpotActions.Selected:
                        // With no matching item this sets null, which clears the selection without
                        // publishing.
                        SelectedLightSpot = lightSpot;
                        break;
                    default:
                        break;
                }
            }
        }

        private void RaiseLightSpotChanged(StudioLightSpotViewModel? sender, StudioLightSpotActions action)
        {
            if (action != StudioLightSpotActions.None && sender is not null)
            {
                // The view model itself is sent as the spot data.
                var args = new StudioLightSpotChangedEventArgs
                {
                    LightSpot = sender,
                    Action = action,
                    Sender = StudioLightEventSenderTypes.Canvas
                };
                _eventAggregator.GetEvent<LightSpotChanged>().Publish(args);
            }
        }
    }
}
