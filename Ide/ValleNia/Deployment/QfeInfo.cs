/*
 * Holds one installed update record as parsed from the WMIC quick-fix listing. Every field is
 * settable so the parser can fill it line by line, and ToString renders all eleven fields as
 * "Label = value" lines.
 */
using System;
using System.Text;

namespace ValleNia.Deployment
{
    internal sealed class QfeInfo
    {
        public string Caption { get; set; }
        public string CSName { get; set; }
        public string Description { get; set; }
        public string FixComments { get; set; }
        public string HotfixId { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the source text could not be parsed as a date; the same
        /// holds for InstalledOn.
        /// </summary>
        public DateTime InstallDate { get; set; }
        public string InstalledBy { get; set; }
        public DateTime InstalledOn { get; set; }
        public string Name { get; set; }
        public string ServicePackInEffect { get; set; }
        public string Status { get; set; }

        public override string ToString()
        {
            // Null strings print as empty values. Dates use the current culture's "g" short date
            // and time pattern, so an unparsed date prints DateTime.MinValue in that form.
            var result = new StringBuilder()
            .Append("Caption = ").AppendLine(Caption ?? string.Empty)
            .Append("CS Name = ").AppendLine(CSName ?? string.Empty)
            .Append("Description = ").AppendLine(Description ?? string.Empty)
            .Append("Fix Comments = ").AppendLine(FixComments ?? string.Empty)
            .Append("Hotfix Id = ").AppendLine(HotfixId ?? string.Empty)
            .Append("InstallDate = ").AppendLine(InstallDate.ToString("g"))
            .Append("Installed by = ").AppendLine(InstalledBy ?? string.Empty)
            .Append("Installed on = ").AppendLine(InstalledOn.ToString("g"))
            .Append("Name = ").AppendLine(Name ?? string.Empty)
            .Append("ServicePack in effect = ").AppendLine(ServicePackInEffect ?? string.Empty)
            .Append("Status = ").AppendLine(Status ?? string.Empty);
            return result.ToString();
        }
    }
}
