/*
 * Describes a binding source for a local property, identified only by its name. Construction fixes
 * the full name to the name, turns expressions off and builds a "Local."-prefixed display label.
 * Equality compares names ignoring case.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.Screen.Bindings
{
    public class LocalPropertyBindingSourceDescription : BindingSourceDescription, ILocalPropertyBindingSourceDescription
    {
        public LocalPropertyBindingSourceDescription(string name)
        {
            // A null name is stored as empty, so the later steps never see null.
            Name = name ?? string.Empty;

            FullName = Name;

            SupportsExpressions = false;

            // For example, the name "Speed" gives the display name "Local.Speed".
            DisplayName = "Local." + Name;
        }

        public override bool Equals(object obj)
        {
            // Any object of another type, including null, compares unequal.
            var other = obj as LocalPropertyBindingSourceDescription;
            if (other == null)
            {
                return false;
            }

            // The third argument makes the comparison case-insensitive, so "Speed" equals "speed".
            return String.Compare(Name, other.Name, true) == 0;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            if (Name == null)
            {
                return 0;
            }

            return Name.GetHashCode();
        }
    }
}
