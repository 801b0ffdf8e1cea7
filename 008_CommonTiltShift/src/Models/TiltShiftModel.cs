/*
 * Connects the tilt-shift controls to the active filter's effect parameters in both directions.
 * When a mode-changed event delivers a filter, the model looks up five effect entries by parameter
 * name. It converts their values into a TiltShiftEffectPatameters and raises SetTiltShiftFromCore.
 * Update and PreviewUpdate convert back and push values into the filter, and only Update records
 * history against the last committed list. Both dereference _filterModel, so they rely on a
 * mode-changed event having arrived first.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Events;
using Common.Filters.Interfaces;
using Common.Infrastructure.DataModels.History;
using Common.Core.Models.Brush;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FiltersEvents = Common.Filters.Events.FiltersEvents;
using TopToolbarEnabledEvents = Common.Infrastructure.Events.TopToolbarEnabledEvents;

namespace Common.TiltShift.Models
{
    public class TiltShiftModel : BaseBrushModel
    {
        private readonly IEventAggregator _eventAggregator;

        private const string TSCenterPositionW = "TS Position W";
        private const string TSCenterPositionH = "TS Position H";
        private const string TSCenterRegion = "TS Center Region";
        private const string TSGradientRegion = "TS Gradient Region";
        private const string TSRotation = "TS Rotation";

        private IFilterModel _filterModel;

        private IEffectDTO _centerPositionH;
        private IEffectDTO _centerPositionW;
        private IEffectDTO _rotation;
        private IEffectDTO _gradientRegion;
        private IEffectDTO _centerRegion;
        /// <summary>
        /// Cleared while Update pushes values, so if OnTiltShiftChanged runs in that window it does
        /// not echo the same values back to the UI.
        /// </summary>
        private bool _updateUINeeded = true;
        private SubscriptionToken _subscription;

        private SubscriptionToken _tiltShiftChangedSubscription;
        /// <summary>
        /// Effects list of the last committed state; it is the "before" side of the next history
        /// record.
        /// </summary>
        private List<Tuple<string, string, float>> _previousEffectsList;

        public event Action<TiltShiftEffectPatameters> SetTiltShiftFromCore;
        public TiltShiftModel(IRenderManager renderManager) : base(renderManager)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }
        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            // Mode changes are handled on the UI thread. The tilt-shift change subscription below
            // uses the default thread option.
            _subscription =
                _eventAggregator.GetEvent<FiltersEvents.TiltShiftModeChanged>()
                .Subscribe(OnTiltShiftModeChanged, ThreadOption.UIThread);
            _tiltShiftChangedSubscription =
                _eventAggregator.GetEvent<FiltersEvents.TiltShiftChanged>()
                .Subscribe(OnTiltShiftChanged);

            // Zoom and split compare stay disabled while this mode is active, and OnNavigateFrom
            // turns them back on.
            _eventAggregator.GetEvent<TopToolbarEnabledEvents.ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<TopToolbarEnabledEvents.SplitCompareEnabled>().Publish(false);
        }
        public override void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            // Both subscriptions are dropped before the base navigation runs, so no handler fires
            // for a filter that is being left.
            _eventAggregator.GetEvent<FiltersEvents.TiltShiftModeChanged>().Unsubscribe(_subscription);
            _eventAggregator.GetEvent<FiltersEvents.TiltShiftChanged>().Unsubscribe(_tiltShiftChangedSubscription);

            _eventAggregator.GetEvent<TopToolbarEnabledEvents.ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<TopToolbarEnabledEvents.SplitCompareEnabled>().Publish(true);

            base.OnNavigateFrom(destinationMode);
        }
        private void InitBrush(TiltShiftEffectPatameters effectPatameters)
        {
            SetTiltShiftFromCore?.Invoke(effectPatameters);
            // Takes the baseline snapshot, so the first Update after a mode change has a "before"
            // list for history.
            _previousEffectsList = _filterModel.GetEffectsList(GetEffectParameters(effectPatameters));
        }
        public void Update(TiltShiftEffectPatameters effectPatameters)
        {
            var parameters = GetEffectParameters(effectPatameters);
            _updateUINeeded = false;
            var currentEffectsList = _filterModel.GetAndUpdateEffectsList(parameters);
            _filterModel.SetEffectParameters(
                currentEffectsList,
                new HistoryEffectParameters(currentEffectsList, _previousEffectsList));
            _updateUINeeded = true;
            // The committed list becomes the baseline for the next Update.
            _previousEffectsList = currentEffectsList;
        }
        public void PreviewUpdate(TiltShiftEffectPatameters effectPatameters)
        {
            var parameters = GetEffectParameters(effectPatameters);
            var currentEffectsList = _filterModel.GetAndUpdateEffectsList(parameters);
            // No history entry is written and _previousEffectsList is left unchanged, so a later
            // Update's history spans from the last commit and skips the previews in between.
            _filterModel.SetEffectParameters(currentEffectsList);
        }

        /// <summary>
        /// Converts view values to filter units: positions and regions are multiplied by 100, and
        /// the angle goes from radians to degrees. For example, Center.X 0.5 gives 50 and Angle π/2
        /// gives 90. Entries whose DTO was not found are dropped, because ToDictionary rejects null
        /// keys.
        /// </summary>
        private Dictionary<IEffectDTO, double> GetEffectParameters(TiltShiftEffectPatameters effectPatameters)
        {
            return new[]
            {
                new KeyValuePair<IEffectDTO, double>(_centerPositionW, effectPatameters.Center.X * 100),
                new KeyValuePair<IEffectDTO, double>(_centerPositionH, effectPatameters.Center.Y * 100),
                new KeyValuePair<IEffectDTO, double>(_centerRegion, effectPatameters.CenterRegion * 100),
                new KeyValuePair<IEffectDTO, double>(_gradientRegion, effectPatameters.GradientRegion * 100),
                new KeyValuePair<IEffectDTO, double>(_rotation, effectPatameters.Angle * (180 / Math.PI)),
            }.Where(pair => pair.Key != null).ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        #region Event handlers

        private void OnTiltShiftModeChanged(FilterChangedParameters param)
        {
            _filterModel = param.Filter;
            UpdateEffectParameters();
            var inputparams= CalculateEffectParameters();
            InitBrush(inputparams);

        }
        private void OnTiltShiftChanged(FilterChangedParameters parameters)
        {
            // Skips updates during this model's own Update, and before any filter is known.
            if (_updateUINeeded && _filterModel != null)
            {
                UpdateEffectParameters();
                var effectParameters = CalculateEffectParameters();
                SetTiltShiftFromCore?.Invoke(effectParameters);
            }
        }

        /// <summary>
        /// Each field becomes null when the filter has no effect with that name. GetDTO is called
        /// once per lookup.
        /// </summary>
        private void UpdateEffectParameters()
        {
            _centerPositionW = _filterModel.GetDTO().Effects.FirstOrDefault(effect => effect.ParamName == TSCenterPositionW) as IEffectDTO;
            _centerPositionH = _filterModel.GetDTO().Effects.FirstOrDefault(effect => effect.ParamName == TSCenterPositionH) as IEffectDTO;
            _centerRegion = _filterModel.GetDTO().Effects.FirstOrDefault(effect => effect.ParamName == TSCenterRegion) as IEffectDTO;
            _gradientRegion = _filterModel.GetDTO().Effects.FirstOrDefault(effect => effect.ParamName == TSGradientRegion) as IEffectDTO;
            _rotation = _filterModel.GetDTO().Effects.FirstOrDefault(effect => effect.ParamName == TSRotation) as IEffectDTO;
        }
        #endregion

        /// <summary>
        /// Inverse of GetEffectParameters: values are divided by 100, and degrees are converted to
        /// radians. For example, a rotation of 45 gives π/4 and a center region of 30 gives 0.3. A
        /// missing effect yields 0.
        /// </summary>
        private TiltShiftEffectPatameters CalculateEffectParameters()
        {
            return new TiltShiftEffectPatameters
            {
                Angle = _rotation?.Value * (Math.PI / 180) ?? 0,
                Center = new Point(_centerPositionW?.Value / 100 ?? 0, _centerPositionH?.Value / 100 ?? 0),
                CenterRegion = _centerRegion?.Value / 100 ?? 0,
                GradientRegion = _gradientRegion?.Value / 100 ?? 0,
            };
        }
    }
}
