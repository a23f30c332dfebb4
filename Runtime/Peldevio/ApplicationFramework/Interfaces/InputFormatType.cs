/*
 * Input kinds Numeric, AlphaNumeric and None, with the values 0, 1 and 2 in that order.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum InputFormatType {Numeric, AlphaNumeric, None}
}
