using System;
using Common.Brush.Models;
using Common.MVVM;

namespace Common.Brush.ViewModels
{
    /// <summary>
    /// One brush preset as the brush panels show it: its picture, size, softness and opacity,
    /// kept in its model. Each change is announced; Clone gives an independent copy.
    /// </summary>
    public class BrushPresetViewModel : ObservableItem, ICloneable
    {
        private string _image;

        public BrushPresetViewModel()
        {
            Model = new BrushPresetModel();
        }

        public BrushPresetModel Model { get; }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public int Size
        {
            get => Model.Size;
            set
            {
                if (Model.Size != value)
                {
                    Model.Size = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Softness
        {
            get => Model.Softness;
            set
            {
                if (Model.Softness != value)
                {
                    Model.Softness = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Opacity
        {
            get => Model.Opacity;
            set
            {
                if (Model.Opacity != value)
                {
                    Model.Opacity = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The copy has its own model and no listeners of the original.
        /// </summary>
        public virtual object Clone()
        {
            return CopyValuesTo(new BrushPresetViewModel());
        }

        protected T CopyValuesTo<T>(T copy) where T : BrushPresetViewModel
        {
            copy.Image = Image;
            copy.Size = Size;
            copy.Softness = Softness;
            copy.Opacity = Opacity;
            return copy;
        }
    }
}
