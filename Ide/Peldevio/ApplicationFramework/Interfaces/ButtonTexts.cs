namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Captions that replace the default texts of message box buttons; a null caption keeps the default.
    /// </summary>
    public class ButtonTexts
    {
        public string Yes { get; set; }

        public string No { get; set; }

        public string Cancel { get; set; }

        public string Ok { get; set; }

        public string Abort { get; set; }

        public string Ignore { get; set; }

        public string Retry { get; set; }
    }
}
