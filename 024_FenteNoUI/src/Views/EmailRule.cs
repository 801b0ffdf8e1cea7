/*
 * Checks text as an email address for WPF binding validation. Validate hands the string to
 * IsValidEmail, which first converts the part after the @ to its ASCII form through DomainMapper
 * and then tests the result against a simple pattern. Blank input, regex timeouts and domains
 * IdnMapping rejects all count as invalid.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FenteNo.UI.Views
{
    public class EmailRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!IsValidEmail((string)value))
            {
                return new ValidationResult(false, "Email not valid");
            }

            return ValidationResult.ValidResult;
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            try
            {
                // Group 1 captures the first @ and group 2 everything after it. An
                // ArgumentException from GetAscii on a malformed domain is caught below and
                // rejects the address.
                email = Regex.Replace(email, "(@)(.+)$", DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        private static string DomainMapper(Match match)
        {
            var idn = new IdnMapping();
            string domainName = idn.GetAscii(match.Groups[2].Value);
            return match.Groups[1].Value + domainName;
        }
    }
}
