/*
 * Records brush and radial-gradient setting changes as undo steps in the image operation manager
 * taken from the container. Each public method only picks a setter lambda. Record reads the old
 * and new values as ints and registers one delegate that writes the new value and one that writes
 * the old value. Update writes the new value first and then records it. Radial setters go through
 * SetRadial, which writes the layer id and colour type onto the shared RadialGradientSettings
 * singleton before the value.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Models.History;
using Common.Filters.EventArguments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Settings.Models.BrushSettings;
using Common.Settings.Models.RadialGradient;
using Unity;

namespace Common.Infrastructure.DataModels.History
{
    /// <summary>
    /// Puts the user's changes of the brush and radial-gradient settings into the image's undo
    /// history. A Set step records a change already made; an Update step makes the change from
    /// the edit box and records it. Undo brings back the value before, redo the value after.
    /// </summary>
    public static class HistoryInfo
    {
        public static void SetBrushOpacityHistory(HistoryEffectArgument e) => Record(e, value => BrushSettings.Instance.OpacityPercentage = value);

        public static void SetBrushFlowHistory(HistoryEffectArgument e) => Record(e, value => BrushSettings.Instance.FlowPercentage = value);

        public static void SetBrushDiameterHistory(HistoryEffectArgument e) => Record(e, value => BrushSettings.Instance.DiameterPercentage = value);

        public static void SetBrushSpacingHistory(HistoryEffectArgument e) => Record(e, value => BrushSettings.Instance.SpacingPercentage = value);

        /// <summary>
        /// The layer id and colour type are captured in the lambda, so undo and redo later write to
        /// this layer even if another layer is current by then.
        /// </summary>
        public static void SetRadialInnerSizeHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Record(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.InnerCirclePercentage = value));

        public static void SetRadialOuterSizeHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Record(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.OuterCirclePercentage = value));

        public static void SetRadialRotationHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Record(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.RotationPercentage = value));

        public static void SetRadialOffsetHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Record(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.OffsetPercentage = value));

        public static void UpdateBrushOpacityHistory(HistoryEffectArgument e) => Update(e, value => BrushSettings.Instance.OpacityPercentage = value);

        public static void UpdateBrushFlowHistory(HistoryEffectArgument e) => Update(e, value => BrushSettings.Instance.FlowPercentage = value);

        public static void UpdateBrushDiameterHistory(HistoryEffectArgument e) => Update(e, value => BrushSettings.Instance.DiameterPercentage = value);

        public static void UpdateBrushSpacingHistory(HistoryEffectArgument e) => Update(e, value => BrushSettings.Instance.SpacingPercentage = value);

        public static void UpdateRadialInnerSizeHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Update(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.InnerCirclePercentage = value));

        public static void UpdateRadialOuterSizeHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Update(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.OuterCirclePercentage = value));

        public static void UpdateRadialRotationHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Update(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.RotationPercentage = value));

        public static void UpdateRadialOffsetHistory(HistoryEffectArgument e, string layerId, string layerColorType) =>
            Update(e, value => SetRadial(layerId, layerColorType, () => RadialGradientSettings.Instance.OffsetPercentage = value));

        /// <summary>
        /// Record only registers the step, so this first call is what puts the new value into
        /// effect now; without it the setting would keep its old value until a redo.
        /// </summary>
        private static void Update(HistoryEffectArgument e, Action<int> setValue)
        {
            setValue((int)e.NewValue);
            Record(e, setValue);
        }

        private static void Record(HistoryEffectArgument e, Action<int> setValue)
        {
            // Both values are read once into locals, so the closures keep these numbers even if e
            // is reused or changed after this call.
            int oldValue = (int)e.OldValue;
            int newValue = (int)e.NewValue;
            // The manager is resolved on every call rather than kept; the step is registered
            // without running either delegate, so the current setting is left as it is.
            IOContainer.Instance.Resolve<IImageOperationManager>().RecordActionWithoutExecute(
                () => Apply(setValue, newValue),
                () => Apply(setValue, oldValue),
                e.ParamName);
        }

        /// <summary>
        /// Wraps the synchronous setter in an already completed Task, because the delegates handed
        /// to the manager must return a task.
        /// </summary>
        private static Task Apply(Action<int> setValue, int value)
        {
            setValue(value);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the target layer first and the value last, so when the value changes the
        /// singleton already names the layer the step belongs to.
        /// </summary>
        private static void SetRadial(string layerId, string layerColorType, Action setValue)
        {
            RadialGradientSettings.Instance.LayerId = layerId;
            RadialGradientSettings.Instance.LayerColorType = layerColorType;
            setValue();
        }
    }
}
