/*
 * Drop-down effect whose entries are translated for display, while the selected value is committed
 * through the base pipeline.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  public class ComboboxViewModel : BaseEffectViewModel
  {
    private readonly EffectModel _model;
    private List<string> _originalValues;

    public ObservableCollection<string> Values { get; }

    public ComboboxViewModel(EffectModel model, List<string> values)
      : base(model)
    {
      _model = model;
      _originalValues = values;

      // A null list produces an empty Values collection.
      IEnumerable<string> newValues = values?.Translate();
      Values = new ObservableCollection<string>(newValues ?? Enumerable.Empty<string>());
    }

    /// <summary>
    /// Calls RaiseUserChangedValue even when update is null, which means no value was applied.
    /// </summary>
    protected override void UpdateValueCommandExecute(double? update)
    {
      if (update.HasValue)
      {
        UpdateValue(update.Value);
      }
      Model.RaiseUserChangedValue();
    }
  }
}
