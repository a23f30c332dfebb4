namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    public enum Alignment
    {
        Left,

         Center,

         /// <summary>
         /// Near has the same value, 0, as Left, so the two compare equal.
         /// </summary>
         Near = Left
    }
}
