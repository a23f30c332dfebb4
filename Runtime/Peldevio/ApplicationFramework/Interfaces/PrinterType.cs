/*
 * Printer kinds; Inkjet and Laser alias 0 and 1, so Server is 2 and Direct is 3.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public enum PrinterType { PCLINKJET, PCLLASERJET, Inkjet = PCLINKJET, Laser = PCLLASERJET, Server, Direct }
}
