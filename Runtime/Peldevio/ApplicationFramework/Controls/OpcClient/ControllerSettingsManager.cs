/*
 * Loads key=value settings from a bracket-delimited settings file and from a companion default
 * file with the .ini extension, and saves them back. The default file is created only when it is
 * missing, as a copy of the settings file. ReadSettings fills one shared list from the defaults
 * and then overlays the current values, RestoreDefaultValues rereads only the defaults into the
 * same objects, and WriteSettings saves the list between the remembered first and last lines.
 */
namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class ControllerSettingsManager
    {
        private string firstLine;
        private string lastLine;

        private readonly string settingsFilePath;
        private readonly string defaultFilePath;
        private readonly List<ControllerSetting> settingsList;

        public ControllerSettingsManager(string settingsFilePath)
        {
            this.firstLine = string.Empty;
            this.lastLine = string.Empty;
            this.settingsFilePath = settingsFilePath;
            // Only the extension is replaced, so "ctrl.cfg" becomes "ctrl.ini"; if the settings
            // path already ends in .ini, both paths name the same file.
            this.defaultFilePath = Path.ChangeExtension(settingsFilePath, "ini");

            if (!File.Exists(this.defaultFilePath))
            {
                // If the settings file itself is missing, File.Copy throws here and construction
                // fails.
                File.Copy(this.settingsFilePath, this.defaultFilePath);
            }

            this.settingsList = new List<ControllerSetting>();
        }

        public List<ControllerSetting> ReadSettings()
        {
            // Clearing first makes a repeated call rebuild the list instead of adding duplicates,
            // and objects returned by an earlier call are no longer in it.
            this.settingsList.Clear();

            this.ReadDefaultSettings();

            this.ReadCurrentSettings();

            return this.settingsList;
        }

        public void WriteSettings()
        {
            if (string.IsNullOrEmpty(this.settingsFilePath))
            {
                return;
            }

            // CreateText replaces the whole file, so any middle line that is not a key=value pair
            // is dropped; settings are written in list order, which is the default file's order
            // followed by keys found only in the current file.
            using (var writer = File.CreateText(this.settingsFilePath))
            {
                writer.WriteLine(this.firstLine);

                foreach (var setting in this.settingsList)
                {
                    var line = string.Format("{0}={1}", setting.Property, setting.Value);
                    writer.WriteLine(line);
                }

                writer.WriteLine(this.lastLine);
            }
        }

        public void RestoreDefaultValues()
        {
            // Only values change here: keys present in the default file get their default back,
            // keys found only in the current file keep their value, and the first and last lines
            // are refreshed.
            this.ReadDefaultSettings();
        }

        private void ReadDefaultSettings()
        {
            string line;
            using (var reader = File.OpenText(this.defaultFilePath))
            {
                var linenumber = 0;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();

                    if (linenumber == 0)
                    {
                        this.firstLine = line;

                        // An empty default file skips this loop, leaving lastLine empty, so the
                        // check after the loop throws.
                        if (!this.firstLine.StartsWith("["))
                        {
                            throw new InvalidDataException("first line must start with '['");
                        }
                    }
                    // lastLine is overwritten on every pass so it ends as the final line; the
                    // header and footer also go through SetProperty and are ignored unless they
                    // hold exactly one '='.
                    this.lastLine = line;
                    this.SetProperty(line);
                    linenumber++;
                }

                if (!this.lastLine.StartsWith("[/"))
                {
                    throw new InvalidDataException("last line must start with '[/'");
                }
            }
        }

        private void ReadCurrentSettings()
        {
            using (var reader = File.OpenText(this.settingsFilePath))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    this.SetProperty(line);
                }
            }
        }

        private void SetProperty(string line)
        {
            // The line is split on every '=', so "a=b=c" gives three parts and is ignored, as is a
            // line with no '='.
            var propString = line.Split('=');

            if (propString.Length != 2)
            {
                return;
            }

            var prop = propString[0].Trim();
            var value = propString[1].Trim();

            // The match is case-sensitive after trimming, so " Speed = 5 " updates an existing
            // "Speed" to "5", while an unknown key is added with "5" as both its default and its
            // value.
            var controll = this.settingsList.Where(c => c.Property == prop).FirstOrDefault();
            if (controll == null)
            {
                controll = new ControllerSetting(prop, value);
                this.settingsList.Add(controll);
            }

            controll.Value = value;
        }
    }
}
