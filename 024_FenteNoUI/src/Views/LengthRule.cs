/*
 * Validation rule for activation codes that accepts a string only when it is non-empty and exactly
 * Length characters long. With Length left at 0, no input can pass.
 */
using System.Globalization;
using System.Windows.Controls;

namespace FenteNo.UI.Views
{
    public class LengthRule : ValidationRule
    {
        public int Length { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = (string)value;
            if (!string.IsNullOrEmpty(text) && text.Length == Length)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "Activation code not valid");
        }
    }
}
