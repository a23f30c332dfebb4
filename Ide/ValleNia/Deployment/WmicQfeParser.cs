/*
 * Turns WMIC quick-fix text output into a list of QfeInfo records. The whole text is split into
 * lines, and each line is split into a name and value at its first equals sign. A Caption line
 * opens a new record that the following lines fill in. Parsing runs from the constructor or from
 * ParseStandardOutput and appends to the same collection, so parsing twice accumulates records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValleNia.Deployment
{
    public class WmicQfeParser
    {
        /// <summary>
        /// Created on first access through QfeInfoCollection, so callers of that property never get
        /// null.
        /// </summary>
        private List<QfeInfo> m_QfeCollection;

        public WmicQfeParser(StreamReader reader)
        {
            Parse(reader);
        }

        public WmicQfeParser()
        {

        }

        public void ParseStandardOutput(StreamReader reader)
        {
            Parse(reader);
        }

        internal QfeInfo LookupHotfixId(string id)
        {
            // Returns the first record whose ID matches exactly, or null when none does.
            return QfeInfoCollection == null ? null : QfeInfoCollection.FirstOrDefault(x => x.HotfixId == id);
        }

        internal List<QfeInfo> QfeInfoCollection
        {
            get { return m_QfeCollection ?? (m_QfeCollection = new List<QfeInfo>()); }
            private set { m_QfeCollection = value; }
        }

        /// <summary>
        /// Split WMIC qfe info into Name/Value pairs
        /// </summary>
        /// <example>
        ///     Caption=http://go.microsoft.com/fwlink/?LinkId=198520
        ///     Description=Update
        ///     FixComments=
        ///     HotFixID=KB2829361
        ///     InstallDate=
        ///     InstalledBy=YOURDOMAIN\user
        ///     InstalledOn=1/1/2013
        ///     Name=
        ///     ServicePackInEffect=
        ///     Status=
        /// </example>
        /// <param name="line">WMIC qfe output line</param>
        /// <returns></returns>
        private static Tuple<string, string> SplitWmicInfoLine(string line)
        {
            // Splits at the first '=' only, so a value containing '=' is kept whole; a line with
            // no '=' yields null.
            int indexOfEquals = line.IndexOfAny(new[] {'='});
            if (indexOfEquals < 0) return null;
            string name = line.Substring(0, indexOfEquals);
            indexOfEquals++;
            // For "FixComments=" the '=' is at 11 and the value start becomes 12, equal to the
            // length, so the value is String.Empty. A carriage return left at the end after
            // splitting is trimmed from the value.
            string value = line.Length > indexOfEquals
                ? line.Substring(indexOfEquals)
                    .TrimEnd('\r')
                : string.Empty;
            return new Tuple<string, string>(name, value);
        }

        private void Parse(TextReader reader)
        {
            QfeInfo current = null;
            string content = reader.ReadToEnd();
            // Splitting on Environment.NewLine keeps blank entries, which the loop skips. A lone
            // carriage return left by the split has no '=', so it yields null and is ignored.
            string[] lines = content.Split(new[] {Environment.NewLine},
                StringSplitOptions.None);
            foreach (string line in lines)
            {
                if (String.IsNullOrEmpty(line))
                {
                    continue;
                }
                Tuple<string, string> wmicInfo = SplitWmicInfoLine(line);
                // Caption marks the start of a record. Every other line is assigned to the record
                // most recently opened, so field lines are expected to follow a Caption line.
                if (wmicInfo != null && wmicInfo.Item1 == "Caption")
                {
                    current = new QfeInfo();
                    QfeInfoCollection.Add(current);
                    current.Caption = wmicInfo.Item2;
                }
                else // append the Name/Value pair
                {
                    ParseQfeInfo(wmicInfo, current);
                }
            }
        }

        private static void ParseQfeInfo(Tuple<string, string> kv, QfeInfo qfe)
        {
            // Null pairs and empty names are ignored; names are matched case-sensitively, and
            // names not listed below have no effect.
            if (kv == null || String.IsNullOrEmpty(kv.Item1)) return;
            string name = kv.Item1;
            DateTime installDateResult, installOnResult;
            switch (name)
            {
                case "CSName":
                    qfe.CSName = kv.Item2;
                    break;
                case "Status":
                    qfe.Status = kv.Item2;
                    break;
                case "Description":
                    qfe.Description = kv.Item2;
                    break;
                case "FixComments":
                    qfe.FixComments = kv.Item2;
                    break;
                case "HotFixID":
                    qfe.HotfixId = kv.Item2;
                    break;
                case "InstallDate":
                    // DateTime.TryParse uses the current culture; a failed or empty value leaves
                    // the existing date unchanged.
                    if (DateTime.TryParse(kv.Item2, out installDateResult))
                        qfe.InstallDate = installDateResult;
                    break;
                case "InstalledBy":
                    qfe.InstalledBy = kv.Item2;
                    break;
                case "InstalledOn":
                    if (DateTime.TryParse(kv.Item2, out installOnResult))
                        qfe.InstalledOn = installOnResult;
                    break;
                case "Name":
                    qfe.Name = kv.Item2;
                    break;
                case "ServicePackInEffect":
                    qfe.ServicePackInEffect = kv.Item2;
                    break;
            }
        }
    }
}
