using QWhale.Syntax;
using QWhale.Syntax.Parsers;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor.Parsing
{
   /// <summary>
   /// A <see cref="ISyntaxParser"/> implementation for parsing C#.
   /// </summary>
   /// <remarks>
   /// The C# parser should ideally be derived from the <see cref="CsParser"/>.
   /// </remarks>
   public class InternationalCsParser : CsParser
   {
      /// <inheritdoc/>
      protected override int LexSymbol()
      {
         // Any Unicode letter starts an identifier here, so names in non-Latin alphabets lex as
         // identifiers instead of falling through to the base symbol handling.
         if (char.IsLetter(source[currentPos]))
         {
            return LexIdentifier();
         }

         return base.LexSymbol();
      }

      /// <inheritdoc/>
      protected override int LexWhitespace()
      {
         // Same check as in LexSymbol, for a letter reached through the whitespace path.
         if (char.IsLetter(source[currentPos]))
         {
            return LexIdentifier();
         }

         return base.LexWhitespace();
      }

      /// <inheritdoc/>
      protected override void LexIdent()
      {
         // The first character was already accepted by the caller, so scanning starts one past it.
         currentPos++;
         var end = source.Length;
         while (currentPos < end)
         {
            var ch = source[currentPos];
            // char.IsLetter is checked as well, so a letter is never a stop character even if an
            // override of IsIdentChar rejects it.
            if (!IsIdentChar(ch) && !char.IsLetter(ch))
            {
               break;
            }

            currentPos++;
         }
      }

      /// <summary>
      /// Gets whether the given character is the first character in a C# identifier.
      /// </summary>
      /// <param name="ch">The character to check.</param>
      /// <returns>
      /// True if the character is the first character in a C# identifier; otherwise false.
      /// </returns>
      protected virtual bool IsFirstIdentChar(char ch)
      {
         // Every char above 127 counts, not only letters, so non-ASCII punctuation also passes
         // this test.
         return ch >= 'A' && ch <= 'Z' ||
                ch >= 'a' && ch <= 'z' ||
                ch == '_' ||
                ch > (char)127;
      }

      /// <summary>
      /// Gets whether the given character is a character in a C# identifier.
      /// </summary>
      /// <param name="ch">The character to check.</param>
      /// <returns>
      /// True if the character is a character in a C# identifier; otherwise false.
      /// </returns>
      protected virtual bool IsIdentChar(char ch)
      {
         return IsFirstIdentChar(ch) || (ch >= '0' && ch <= '9') || ch > (char)127;
      }
   }
}
