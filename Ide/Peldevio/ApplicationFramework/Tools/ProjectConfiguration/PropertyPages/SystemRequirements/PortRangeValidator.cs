/*
 * Checks a serial port entry that is either one port number or a low-high range, returning null
 * when it is valid or empty and an error message otherwise; every number must lie between 0 and
 * portLimit inclusive.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
  internal static class PortRangeValidator
  {
    internal static string Validate(string value, int portLimit)
    {
      if (string.IsNullOrEmpty(value))
      {
        return null;
      }

      var dashIndex = value.IndexOf('-');
      // E.g. with portLimit 10, "7" passes and "12" or "abc" returns the range error.
      if (dashIndex < 0) // single port
      {
        int port;
        if (!int.TryParse(value, out port) ||
            port < 0 ||
            port > portLimit)
        {
          return string.Format(SystemRequirementsPropertyPage.SerialPortPortRangeError, portLimit);
        }
      }
      else
      {
        // A leading, trailing or second dash is a format error, as in "-5", "5-" or "1-2-3".
        if (dashIndex == 0 ||
            dashIndex == value.Length - 1 ||
            value.IndexOf('-', dashIndex + 1) >= 0)  // More than one dash
        {
          return SystemRequirementsPropertyPage.SerialPortPortRangeFormatError;
        }

        // Peel out the range limits as two strings and two integers
        var firstString = value.Substring(0, dashIndex);
        var secondString = value.Substring(dashIndex + 1);

        int firstNumber;
        int secondNumber;

        // Verify they are numbers within bounds
        if (!int.TryParse(firstString, out firstNumber) ||
            firstNumber < 0 ||
            firstNumber > portLimit)
        {
          return string.Format(SystemRequirementsPropertyPage.SerialPortPortRangeFirstNumberError, portLimit);
        }

        if (!int.TryParse(secondString, out secondNumber) ||
            secondNumber < 0 ||
            secondNumber > portLimit)
        {
          return string.Format(SystemRequirementsPropertyPage.SerialPortPortRangeSecondNumberError, portLimit);
        }

        // Make sure the first number is less than the second number
        if (firstNumber >= secondNumber)
        {
          return SystemRequirementsPropertyPage.SerialPortPortRangeOrderError;
        }
      }

      return null;
    }
  }
}
