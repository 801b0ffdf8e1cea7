/*
 * Keeps a two-axis texture position, the horizontal and vertical effects named in the constructor,
 * in step with a filter model, with undo history. Each filter model change re-reads both effect
 * DTOs and CurrentH/CurrentV. Preview moves take one snapshot of the old parameters and then apply
 * new values without history. The final position change records a single history entry from that
 * snapshot to the latest parameters. Undo and redo come back through UpdateValuesAfterUndoRedo,
 * and SetCurrentPosition raises SetTexturePosition so the view can move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels.History;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels;

/// <summary>
/// Represents a texture position model
/// </summary>
public class TexturePositionViewModel : BaseFilterItem, IResettableFilterItem
{
    public event Action<Point> PositionChanged;
    #region Private fields

    /// <summary>
    /// Effect names used both to fetch the DTOs and to find values in undo/redo tuples by their
    /// second item.
    /// </summary>
    private readonly string _textureNameV;
    private readonly string _textureNameH;

    private readonly FilterModel _filterModel;
    private IEffectDTO _angleHDTO;
    private IEffectDTO _angleVDTO;
    private double _currentH;
    private double _currentV;
    private List<Tuple<string, string, float>> _newParameters;
    /// <summary>
    /// A non-null value means a drag is in progress: it holds the parameters taken before the first
    /// preview move.
    /// </summary>
    private List<Tuple<string, string, float>> _oldHistoryParameters;

    #region Commands

    private DelegateCommand<Point?> _texturePositionChanged;
    private DelegateCommand<Point?> _texturePreviewPositionChanged;

	#endregion

	#endregion

	#region Commands

	public ICommand TexturePositionChanged => _texturePositionChanged ??= new DelegateCommand<Point?>(OnTexturePositionChanged);

	public ICommand PreviewTexturePositionChanged => _texturePreviewPositionChanged ??= new DelegateCommand<Point?>(OnPreviewTexturePositionChanged);

	#endregion

	#region Public properties

	public event Action<Point> SetTexturePosition;

	public double CurrentH
	{
		get => _currentH;
		set => SetProperty(ref _currentH, value);
	}

	public double CurrentV
	{
		get => _currentV;
		set => SetProperty(ref _currentV, value);
	}

	#endregion

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="filterModel"></param>
	/// <param name="textureNameV"></param>
	/// <param name="textureNameH"></param>
	public TexturePositionViewModel(FilterModel filterModel, string textureNameV, string textureNameH)
    {
        _textureNameV = textureNameV;
        _textureNameH = textureNameH;

        _filterModel = filterModel;
        // Both DTOs stay null until the first FilterModelChanged; SetCurrentPosition and Reset do
        // nothing before then.
        _filterModel.FilterModelChanged += OnFilterModelChanged;
    }

    #region Public methods

    /// <summary>
    /// Sets current position
    /// </summary>
    public void SetCurrentPosition()
    {
        if (_angleHDTO is not null && _angleVDTO is not null)
        {
            CurrentH = _angleHDTO.Value;
            CurrentV = _angleVDTO.Value;

            SetPosition(new Point(_angleHDTO.Value, _angleVDTO.Value));
        }
    }

	public void Reset()
	{
		if (_angleHDTO is not null && _angleVDTO is not null)
		{
			// Reset follows the drag path: snapshot the current values, apply the defaults, then
			// commit, so a reset is a single undoable entry.
			_oldHistoryParameters = _filterModel.GetEffectsList(GetCurrentEffectParameters());

			var position = new Point(_angleHDTO.Default, _angleVDTO.Default);
			_newParameters = _filterModel.GetAndUpdateEffectsList(GetNewEffectParameters(position));

			if (_oldHistoryParameters is not null && _newParameters is not null)
			{
				// The position argument is not read by the commit; it stores whatever
				// _newParameters holds.
				OnTexturePositionChanged(position);
				SetCurrentPosition();
			}
		}
	}

	#endregion

	#region Private methods

	private void OnTexturePositionChanged(Point? position)
    {
        // With no snapshot there was no preview since the last commit, so a release without a drag
        // records nothing.
        if (_oldHistoryParameters is not null)
        {
            string historyName = "Position".Translate();
			HistoryEffectParameters historyParameters =
                new(_newParameters, _oldHistoryParameters, UpdateValuesAfterUndoRedo, historyName);
			_filterModel.SetEffectParameters(_newParameters, historyParameters);

			// Clearing the snapshot ends the drag, so the next preview takes a fresh one.
			_oldHistoryParameters = null;
        }
    }

    private void OnPreviewTexturePositionChanged(Point? position)
    {
        if (_oldHistoryParameters == null)
        {
            _oldHistoryParameters = _filterModel.GetEffectsList(GetCurrentEffectParameters());
        }

        _newParameters = _filterModel.GetAndUpdateEffectsList(GetNewEffectParameters(position));
        // Passing null history applies preview values without creating an entry for each move.
        _filterModel.SetEffectParameters(_newParameters, null);
	}

    private void SetPosition(Point point)
    {
        SetTexturePosition?.Invoke(point);
    }

    private void UpdateValuesAfterUndoRedo(string editId, List<Tuple<string, string, float>> parameters)
    {
        // Undo/redo of other edits is ignored.
        if (editId == _filterModel.EditId)
        {
            Dictionary<IEffectDTO, double> values = new();

            // Each tuple is matched by its second item (the effect name), and its third item is
            // the value.
            Tuple<string, string, float> newAngleHPos = parameters.FirstOrDefault(x => x.Item2 == _textureNameH);

            if (newAngleHPos != null)
            {
                values.Add(_angleHDTO, newAngleHPos.Item3);
            }

            Tuple<string, string, float> newAngleVPos = parameters.FirstOrDefault(x => x.Item2 == _textureNameV);

            if (newAngleVPos != null)
            {
                values.Add(_angleVDTO, newAngleVPos.Item3);
            }

            // When neither name appears, no values are written and the position is left as it is.
            if (values.Any())
            {
                _filterModel.UpdateEffectsValues(values);
                SetCurrentPosition();
            }
        }
    }

    private void OnFilterModelChanged()
    {
        _angleHDTO = _filterModel.GetDTO().GetEffect(_textureNameH);
        _angleVDTO = _filterModel.GetDTO().GetEffect(_textureNameV);

        CurrentH = _angleHDTO.Value;
        CurrentV = _angleVDTO.Value;
    }

    private Dictionary<IEffectDTO, double> GetCurrentEffectParameters()
    {
        return new Dictionary<IEffectDTO, double>()
        {
            { _angleHDTO, _angleHDTO.Value },
            { _angleVDTO, _angleVDTO.Value },
        };
    }

    private Dictionary<IEffectDTO, double> GetNewEffectParameters(Point? position)
    {
        double valueH = _angleHDTO.Value;
        double valueV = _angleVDTO.Value;

        if (position != null)
        {
            // Changes within 0.1 are ignored per axis. With H at 10, an X of 10.05 differs by 0.05
            // and keeps 10, while an X of 12 yields 12. A null position keeps both current values.
            valueH = Math.Abs(_angleHDTO.Value - position.Value.X) > 0.1 ? position.Value.X : _angleHDTO.Value;
            valueV = Math.Abs(_angleVDTO.Value - position.Value.Y) > 0.1 ? position.Value.Y : _angleVDTO.Value;
        }

        return new Dictionary<IEffectDTO, double>()
        {
            { _angleHDTO, valueH },
            { _angleVDTO, valueV },
        };
    }

	#endregion
}
