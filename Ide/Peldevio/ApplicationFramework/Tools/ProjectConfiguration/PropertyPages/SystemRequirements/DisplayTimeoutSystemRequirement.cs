/*
 * Stores a display timeout as a system requirement whose string Value holds the integer of a
 * DisplayTimeoutOption. PowerSavingTimeout converts between that string and the enum, and
 * PowerSavingSelectedTimeout maps the stored number to a matching entry in a list built from the
 * DisplayTimeoutOption members. Two requirements count as identical when both are display timeout
 * requirements with equal Value strings.
 */
#pragma warning disable 1591

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;


   /// <summary>
   ///    System requirement for the display timeout.
   /// </summary>
   internal class DisplayTimeoutSystemRequirement : SystemRequirement
   {
      public DisplayTimeoutSystemRequirement()
         : base(SystemSetting.DisplayTimeout)
      {
      }

      public IReadOnlyList<DisplayTimeout> AvailablePowerSavingTimeouts
      {
         get { return _availablePowerSavingTimeouts; }
      }
      public DisplayTimeoutOption PowerSavingTimeout
      {
         // Value is parsed as an integer and cast to the enum. Text that does not parse, such as
         // an empty string, yields Never. A parsed number that is not defined in the enum is still
         // cast through unchanged.
         get { return int.TryParse(Value, out var timeoutValue) ? (DisplayTimeoutOption)timeoutValue : DisplayTimeoutOption.Never; }
         set { Value = ((int)value).ToString(); }
      }

      public DisplayTimeout PowerSavingSelectedTimeout
      {
         // The first read finds the list entry whose ValueInSeconds equals the stored number and
         // caches it. When nothing matches, FirstOrDefault gives null, which is not cached, so the
         // lookup runs again on the next read.
         get { return _powerSavingSelectedTimeout ?? (_powerSavingSelectedTimeout = AvailablePowerSavingTimeouts.FirstOrDefault(t => t.ValueInSeconds == (int)PowerSavingTimeout)); }
         set
         {
            _powerSavingSelectedTimeout = value;
            // Writing through PowerSavingTimeout keeps Value in step with the chosen entry, e.g.
            // 300 seconds is stored as "300".
            PowerSavingTimeout = (DisplayTimeoutOption)value.ValueInSeconds;
         }
      }
      public override bool IsIdenticalSetting(SystemRequirement requirement)
      {
         // A requirement of any other type, or null, never matches.
         var otherTimeoutSetting = requirement as DisplayTimeoutSystemRequirement;
         if (otherTimeoutSetting != null)
            return otherTimeoutSetting.Value == Value;
         return false;
      }
      public override string RequirementText => Peldevio.ApplicationFramework.Resources.Texts.TextsIde.SystemRequirement_PowerSavingDisplayTimeout_Text;

      private static IReadOnlyList<DisplayTimeout> initAvailablePowerSavingTimeouts()
      {
         // Builds one DisplayTimeout for each DisplayTimeoutOption member.
         return Enum.GetValues(typeof(DisplayTimeoutOption)).Cast<DisplayTimeoutOption>().Select(DisplayTimeout.FromValue).ToArray();
      }

      private DisplayTimeout _powerSavingSelectedTimeout;
      private readonly IReadOnlyList<DisplayTimeout> _availablePowerSavingTimeouts = initAvailablePowerSavingTimeouts();
   }
}

#pragma warning restore 1591
