/*
 * Holds keyboard settings for IKeyboardHelperData. Every property is an explicitly implemented
 * auto-property, so values are reachable only through an interface reference. Nothing is
 * validated; for example MinValue may exceed MaxValue, and unset values keep type defaults (0,
 * false, null).
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    public class KeyboardHelperData : IKeyboardHelperData
    {
        #region IKeyboardHelperData Propeties

        double IKeyboardHelperData.MaxValue { get; set; }

        double IKeyboardHelperData.MinValue { get; set; }

        bool IKeyboardHelperData.ShowAsterix { get; set; }

        bool IKeyboardHelperData.ValidateValueOnInput { get; set; }

        string IKeyboardHelperData.BraroTixParameterNumber { get; set; }

        object IKeyboardHelperData.BraroTixParameterDescription { get; set; }

        object IKeyboardHelperData.BraroTixUnitOfMeasure { get; set; }

        bool IKeyboardHelperData.Hex { get; set; }

        string IKeyboardHelperData.Text { get; set; }

        bool IKeyboardHelperData.LimitNumberOfCharacters { get; set; }

        /// <summary>
        /// Starts at 0 and is stored independently of LimitNumberOfCharacters.
        /// </summary>
        int IKeyboardHelperData.MaxNumberOfCharacters { get; set; }

        bool IKeyboardHelperData.ShowEditDisplay { get; set; }

        #endregion IKeyboardHelperData Propeties
    }
}
