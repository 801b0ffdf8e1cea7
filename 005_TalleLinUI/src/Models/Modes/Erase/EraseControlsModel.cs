/*
 * Wraps an L5EraseModel for the erase controls, keeping the brush size in pixels and passing mask,
 * reset and erase commands straight to the model. Every size change goes through SetSize, which
 * stores the size, pushes it to the model and raises BrushSizeChanged. Step changes go through a
 * BrushSizeHelper built from MinSize and MaxSize. SubscribeToBrushSizeEvents links the model's
 * delta and refresh events back to this class, so each call to it should be paired with
 * UnsubscribeFromBrushSizeEvents.
 */
using Common.Infrastructure.Modes;
using Common.ImageProcessing.Primitives;

namespace TalleLin.UI.Models.Modes.Erase
{
    public class EraseControlsModel
    {
        #region Properties

        private L5EraseModel _model = null;
        private BrushSizeHelper _helper;

        /// <summary>
        /// Step in pixels used by the increase and decrease buttons, passed to the helper with the
        /// current size.
        /// </summary>
        private const int _sizeDelta = 12;
        public int BrushSize { get; private set; }

        #endregion

        #region Events

        public event Action<int> BrushSizeChanged;

        #endregion

        public static int MaxSize => 200;
        public static int MinSize => 10;
        public static int DefaultSize => 20;

        public EraseControlsModel(L5EraseModel model)
        {
            _model= model;
            // Init creates the helper and applies DefaultSize, so the model already has a brush
            // size once construction returns.
            Init();
        }

        public void SetBrushMode()
        {
            SetBrushMode(BrushModesEnum.ADD);
        }

        public void ClearMask()
        {
            _model.ClearMask();
        }

        public void Reset(string editId)
        {
            _model.Reset(editId);
        }

        public void Erase()
        {
            _model.Erase();
        }

        public void ChangeEraseMode()
        {
            _model?.ChangeEraseMode();
        }
        public bool CanChangeEraseMode()
        {
            // Toggling between add and subtract is offered only when the mask is kept between
            // erases; with erase after each stroke it is blocked.
            return _model != null && !_model.IsEraseAfterEachStroke();
        }

        public void SetDefaultBrushSize()
        {
            int size = DefaultSize;
            SetSize(size);
            BrushSizeChanged?.Invoke(size);
        }

        public void SelectBrushSize(double newSize)
        {
            // The double is cast to int, which truncates toward zero: 20.9 becomes 20.
            SetSize((int)newSize);
        }

        public void IncreaseBrushSize()
        {
            var brushSize = _helper.IncreaseBrushSize(BrushSize, _sizeDelta);
            SetSize(brushSize);
            BrushSizeChanged?.Invoke(brushSize);
        }

        public void DescreaseBrushSize()
        {
            var brushSize = _helper.DecreaseBrushSize(BrushSize, _sizeDelta);
            SetSize(brushSize);
            BrushSizeChanged?.Invoke(brushSize);
        }

        public bool CanIncreaseBrushSize()
        {
           // The limit comes from the helper, not from MaxSize directly, so any change to the
           // limits belongs in Init.
           return BrushSize < _helper.MaxBrushSize;
        }

        public bool CanDescreaseBrushSize()
        {
            return BrushSize > _helper.MinBrushSize;
        }

        private void Init()
        {
            _helper = new BrushSizeHelper(MinSize, MaxSize);
            SelectBrushSize(DefaultSize);
        }

        #region Private methods

        private void UpdateBrushSize()
        {
            // Re-applies the unchanged pixel size so the model converts it again, for example
            // after the view scale changed.
            SetSize(BrushSize);
        }

        private void ChangeBrushSizeWithDelta(int delta)
        {
            // Called through the model's ChangeBrushSizeWithDelta event with a signed delta, so
            // changes made on the canvas go through the same helper as the buttons.
            var brushSize = _helper.ChangeBrushSize(BrushSize, delta);
            SetSize(brushSize);
            BrushSizeChanged?.Invoke(brushSize);
        }

        private void SetBrushMode(BrushModesEnum brushMode)
        {
            _model.SetBrushMode(brushMode);
        }

        private void SetSize(int size)
        {
            BrushSize = size;
            _model.SetBrushSize(size);
            BrushSizeChanged?.Invoke(size);
        }

        #endregion

        #region Subscribes

        public void SubscribeToBrushSizeEvents()
        {
            _model.ChangeBrushSizeWithDelta += ChangeBrushSizeWithDelta;
            _model.UpdateBrushSize += UpdateBrushSize;
        }

        public void UnsubscribeFromBrushSizeEvents()
        {
            _model.ChangeBrushSizeWithDelta -= ChangeBrushSizeWithDelta;
            _model.UpdateBrushSize -= UpdateBrushSize;
        }

        #endregion
    }
}
