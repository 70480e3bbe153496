/*
 * Reports a WPF binding value as invalid when it is null. Any non-null value passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Valvovo.PosSmartDeviceSpecialOffers.Validation
{
    public class RequiredFieldValidationRule : ValidationRule
    {
        public RequiredFieldValidationRule() { }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only null fails; the check does not look at the content of the value.
            if (value == null)
            {
                return new ValidationResult(false, "test");
            }
            return new ValidationResult(true, null);
        }
    }
}
