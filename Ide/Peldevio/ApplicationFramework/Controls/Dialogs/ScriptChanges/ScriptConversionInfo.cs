namespace Peldevio.ApplicationFramework.Controls.Dialogs.ScriptChanges
{
    /// <summary>
    /// One readable script change: the script file, what was there, what replaces it and why.
    /// Its text is the line the converters write to the change log file.
    /// </summary>
    public class ScriptConversionInfo
    {
        public string Filename { get; set; }

        public string Before { get; set; }

        public string After { get; set; }

        public string Comment { get; set; }

        public override string ToString()
        {
            return Filename + "\t" + Comment + "\t" + Before + "\t" + After;
        }
    }
}
