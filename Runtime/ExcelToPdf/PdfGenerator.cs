/*
 * Convert takes a string and returns without doing anything.
 */
using System;

namespace ExcelToPdf
{
    public class PdfGenerator
    {
        public static void Convert(string ignore)
        {
        }
    }
}
