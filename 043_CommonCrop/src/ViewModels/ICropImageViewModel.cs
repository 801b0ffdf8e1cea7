/*
 * Marks the crop screen's view model, which bindings watch for property changes.
 */
using System.ComponentModel;

namespace Common.Crop.ViewModels
{
    public interface ICropImageViewModel : INotifyPropertyChanged
    {
    }
}
