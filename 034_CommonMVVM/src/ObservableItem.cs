using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.MVVM
{
    /// <summary>
    /// Base of the view models and models that bindings watch: SetProperty stores a new value and
    /// raises PropertyChanged only when the value differs from the stored one.
    /// </summary>
    public abstract class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns whether the value changed; an equal value neither overwrites nor notifies.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Sets the value like SetProperty, and on a change runs the action after the change is
        /// reported.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName))
            {
                return false;
            }

            onChanged?.Invoke();
            return true;
        }

        /// <summary>
        /// Without an argument the caller's own property name is reported.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
