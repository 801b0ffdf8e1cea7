/*
 * Drives a luminosity mask on the current layer of the current image composer and records its
 * steps in a local undo history. BeginMasking starts a stroke and the local history once per
 * session. ApplyMask appends settings either as a preview or as a final value; a final value gets
 * a redo/undo pair that is recorded without being executed, because it is already applied.
 * ResetMask passes its own redo/undo pair to RecordAction. _isMaskingStarted and _isInitialState
 * are shared by these methods and their closures, and Changed and ResetEnabledChanged keep
 * listeners in step. Leaving the view finishes the stroke, adds a brush history entry if masking
 * began, and closes the local history.
 */
using System;
using System.Windows.Controls;
using Prism.Events;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.Instruments;
using Common.Core.Managers;
using Common.Core.Models.Brush;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Cursors;
using Common.Infrastructure.Logics;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;
using Color = System.Windows.Media.Color;

namespace Common.Luminosity.Models
{
	public class LuminosityModel : BaseBrushModel, ILuminosityModel
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IBrushManager _brushManager;
		private readonly IUIController _uiController;
		private readonly IImageComposerStorage _composerStorage;
		private readonly ICurrentInstrumentStorage _instrumentStorage;
		private readonly IBrushHistoryManager _brushHistoryManager;
		private readonly LuminosityHistoryManager _luminosityHistoryManager;
		/// <summary>
		/// True from navigation until the first final ApplyMask, and true again after a reset; undo
		/// uses it to choose between clearing the mask and restoring earlier settings.
		/// </summary>
		private bool _isInitialState;
		/// <summary>
		/// Guards BeginMasking so the stroke and local history start only once; it also supplies
		/// the value sent through ResetEnabledChanged.
		/// </summary>
		private bool _isMaskingStarted;
		/// <summary>
		/// The last final settings; the undo closures capture it before it is overwritten.
		/// </summary>
		private LuminositySettings _previousLuminositySettings;

		#region Events

		/// <inheritdoc />
		public event Action<LuminositySettings> Changed;

		/// <inheritdoc />
		public event Action<bool> ResetEnabledChanged;

		#endregion

		#region Methods

		public LuminosityModel(IRenderManager renderManager, IBrushManager brushManager, ICurrentInstrumentStorage instrumentStorage,
			IUIController uiController, IImageComposerStorage composerStorage, IBrushHistoryManager brushHistoryManager, 
			LuminosityHistoryManager luminosityHistoryManager)
			: base(renderManager)
		{
			// Taken from the shared EventContainer instance, not from the constructor's arguments.
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			_brushManager = brushManager;
			_uiController = uiController;
			_composerStorage = composerStorage;
			_instrumentStorage = instrumentStorage;
			_brushHistoryManager = brushHistoryManager;
			_luminosityHistoryManager = luminosityHistoryManager;
		}

		public override void OnNavigateTo()
		{
			base.OnNavigateTo();
			_eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

			_isInitialState = true;
			// _isMaskingStarted is false after a previous OnNavigateFrom, so the reset button
			// starts disabled.
			ResetEnabledChanged?.Invoke(_isMaskingStarted);
			_previousLuminositySettings = new LuminositySettings();
		}

		public override void OnNavigateFrom(NavigationToViewEnum destinationMode)
		{
			// The stroke is finished before the brush history entry is added and the local history
			// is closed.
			_composerStorage.CurrentImageComposer?.FinishStroke();

			if (_isMaskingStarted)
			{
				// Only a session in which masking actually began leaves a Luminosity entry in
				// brush history.
				_brushHistoryManager.AddOperation(MaskingType.Luminosity);
			}
			_isMaskingStarted = false;
			
			_brushManager.FinishBrush(destinationMode);
			_luminosityHistoryManager.FinishLocalHistory();
			Changed?.Invoke(new LuminositySettings());
			ResetEnabledChanged?.Invoke(_isMaskingStarted);
			base.OnNavigateFrom(destinationMode);
		}

		/// <inheritdoc />
		public void BeginMasking() 
		{
			// Repeated calls from drag start, point picking, redo and undo do nothing once masking
			// has started.
			if (!_isMaskingStarted)
			{
				_luminosityHistoryManager.StartLocalHistory();
				_isMaskingStarted = true;
				_composerStorage.CurrentImageComposer?.StartStroke();
				var settings = new LuminositySettings();
				_composerStorage.CurrentImageComposer?.AppendLuminosity(settings, true);
				
				ResetEnabledChanged?.Invoke(_isMaskingStarted);
			}
		}

		/// <inheritdoc />
		public void ApplyMask(LuminositySettings settings, bool preview)
		{
			// Every call, preview or final, reaches the composer; only final calls create history
			// entries.
			_composerStorage.CurrentImageComposer?.AppendLuminosity(settings, preview);
			if (!preview)
			{
				// Records whether this is the first final step, so its undo clears the mask
				// instead of restoring earlier settings.
				bool prevIsInitialState = _isInitialState;

				// Redo calls BeginMasking first, because undoing a first step sets
				// _isMaskingStarted back to false.
				Action redo = () =>
				{
					this.BeginMasking();

					_composerStorage.CurrentImageComposer?.AppendLuminosity(settings, false);
					_isInitialState = false;
					_previousLuminositySettings = settings;
					Changed?.Invoke(settings);
					ResetEnabledChanged?.Invoke(true);
				};

				// Captured before the assignment below replaces it. For example, a first drag
				// ending at 0.2–0.6 gets an undo that resets; a second drag ending at 0.3–0.7 gets
				// an undo that re-appends 0.2–0.6.
				LuminositySettings undoSettings = _previousLuminositySettings;
				Action undo = () =>
				{
					if (prevIsInitialState)
					{
						_composerStorage.CurrentImageComposer?.ResetLuminosity();
						_isInitialState = true;
						_isMaskingStarted = false;
						UpdateMask();
					
					}
					else
					{
						_composerStorage.CurrentImageComposer?.AppendLuminosity(undoSettings, false);
						_isInitialState = false;
					}
					
					ResetEnabledChanged?.Invoke(!prevIsInitialState);
					_previousLuminositySettings = undoSettings;

					Changed?.Invoke(undoSettings);
				};

				_isInitialState = false;
				// Recorded without executing, since the final settings were already appended
				// above.
				_luminosityHistoryManager.RecordActionWithoutExecute(redo, undo);
				_previousLuminositySettings = settings;
				ResetEnabledChanged?.Invoke(!_isInitialState);
			}

			// Runs after previews too, so the layer's mask flag and the filter-mask notification
			// follow every drag step.
			UpdateMask();
		}

		/// <inheritdoc />
		public void ResetMask()
		{
			// Redo clears the luminosity, returns to the initial state and reports default
			// settings with reset disabled.
			Action redo = () =>
			{
				_composerStorage.CurrentImageComposer?.ResetLuminosity();
				_isInitialState = true;
				_isMaskingStarted = false;
				UpdateMask();
				Changed?.Invoke(new LuminositySettings());

				_previousLuminositySettings = new LuminositySettings();
				ResetEnabledChanged?.Invoke(_isMaskingStarted);
			};

			// The last final settings before the reset; undo re-applies them.
			var undoSettings = _previousLuminositySettings;
			Action undo = () =>
			{
				// Redo cleared _isMaskingStarted, so undo must start masking again before
				// appending.
				this.BeginMasking();

				_composerStorage.CurrentImageComposer?.AppendLuminosity(undoSettings, false);
				_isInitialState = false;
				_previousLuminositySettings = undoSettings;
				UpdateMask();
				Changed?.Invoke(undoSettings);
				ResetEnabledChanged?.Invoke(_isMaskingStarted);
			};

			_luminosityHistoryManager.RecordAction(redo, undo);
		}

		/// <inheritdoc />
		public void CalculateLuminositySettings(IntPoint imagePoint)
		{
			var composer = _composerStorage.CurrentImageComposer;
			// Without a composer or a current layer, picking a point does nothing.
			if (composer?.CurrentLayer != null)
			{
				var settings =composer.CalculateLuminosityBrackets(composer.CurrentLayer.Id, imagePoint);
				// Invalid brackets raise no event and start no masking.
				if (settings.IsValid)
				{
					// Changed goes out first so listeners show the picked range; the final
					// ApplyMask then records it as one undoable step.
					Changed?.Invoke(settings);
					this.BeginMasking();
					ApplyMask(settings, false);
				}
			}
		}

		public void PrepareForEditMask()
		{
			_instrumentStorage?.CurrentMaskingInstrument?.PrepareModelForEditMask();
			_brushManager?.BeginBrush();
		}

		private void UpdateMask()
		{
			// Marks the layer as having a mask before telling the UI that the filter mask changed.
			_composerStorage.CurrentImageComposer?.CurrentLayer?.SetHasMask(true);
			_uiController.RaiseFilterMaskChanged();
		}
		#endregion
	}
}
