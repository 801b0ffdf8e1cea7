using System;
using System.Linq.Expressions;
using Common.Localizer.Helpers;

namespace Common.MVVM.ViewModels
{
    /// <summary>
    /// A view model that tells of a property's change by naming the property in an expression.
    /// </summary>
    public abstract class BaseViewModel : ObservableItem
    {
        /// <summary>
        /// The parameter's name as shown: its translation, or the effect's name when it has none.
        /// </summary>
        protected static string LocalizeParameterName(string effectName, string parameterName)
        {
            return TranslatorExtension.Translate(string.IsNullOrEmpty(parameterName) ? effectName : parameterName);
        }

        /// <summary>
        /// The value as it is shown; a derived view model may show it on another scale.
        /// </summary>
        protected virtual double ConvertValue(double value) => value;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
