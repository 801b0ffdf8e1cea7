using System;
using System.Linq.Expressions;

namespace Common.MVVM.ViewModels
{
    /// <summary>
    /// A view model that tells of a property's change by naming the property in an expression.
    /// </summary>
    public abstract class BaseViewModel : ObservableItem
    {
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
