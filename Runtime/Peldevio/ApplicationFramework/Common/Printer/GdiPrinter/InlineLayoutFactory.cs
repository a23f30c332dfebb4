/*
 * Picks the layout for an inline: LineBreak inlines get LineBreakLayout, and every other inline,
 * spans or not, gets InlineLayout.
 */
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public static class InlineLayoutFactory
    {
		public static ITextLayoutElement Create(IGdiWrapper wrapper, Inline inline)
		{
			if (inline is LineBreak)
				return new LineBreakLayout (wrapper, inline);

			return new InlineLayout (wrapper, inline);
		}
    }
}
