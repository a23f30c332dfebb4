/*
 * Runs the power saving section of a requirements page by editing a shared collection of system
 * requirements in place. A BoolSystemRequirement for PowerSavingActive marks the section as
 * included and holds the on/off flag, and a DisplayTimeoutSystemRequirement holds the chosen
 * timeout. Properties read their values back from the collection, and setters add or remove
 * entries, so turning the section or activation off also drops the timeout. Only the section flag
 * is kept in a field, so RefreshProperties must be called after the collection changes elsewhere
 * to rebuild it and raise notifications.
 */
#pragma warning disable 1591

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using Peldevio.ApplicationFramework.Common.Data;
   using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;


   internal sealed class PowerSavingViewModel : NotifyPropertyChanged
   {
      public PowerSavingViewModel(ObservableCollection<SystemRequirement> systemRequirements)
      {
         _availablePowerSavingTimeouts = Enum.GetValues(typeof(DisplayTimeoutOption))
                                 .Cast<DisplayTimeoutOption>()
                                 .Select(DisplayTimeout.FromValue)
                                 .ToArray();
         // The caller's collection is kept and edited directly, so additions and removals here are
         // visible to the caller.
         this.powerSavingSystemRequirements = systemRequirements;
      }
      public ObservableCollection<SystemRequirement> powerSavingSystemRequirements { get; }

      public IReadOnlyList<DisplayTimeout> AvailablePowerSavingTimeouts
      {
         get { return _availablePowerSavingTimeouts; }
      }

      public bool PowerSavingSectionIncluded
      {
         get { return _powerSavingSectionIncluded; }
         set
         {
            // Skips all work and notifications when the value does not change.
            if (_powerSavingSectionIncluded == value)
               return;

            _powerSavingSectionIncluded = value;
            if (value)
            {
               // Adds the bool requirement with BoolValue false if it is missing. No timeout is
               // added at this point.
               createPowerSavingBoolRequirement();
            }
            else
            {
               // Excluding the section removes both the bool requirement and any timeout
               // requirement.
               var requirement = getPowerSavingBoolRequirement();
               if (requirement != null)
                  powerSavingSystemRequirements.Remove(requirement);
               removePowerSavingTimeout();
            }
            // All three notifications are raised because the other two getters read the collection
            // that just changed.
            FirePropertyChanged(nameof(PowerSavingSectionIncluded));
            FirePropertyChanged(nameof(PowerSavingActivate));
            FirePropertyChanged(nameof(PowerSavingSelectedTimeout));
         }
      }
      public bool PowerSavingActivate
      {
         get
         {
            // Without the bool requirement, the section reads as inactive.
            var requirement = getPowerSavingBoolRequirement();
            if (requirement == null)
               return false;
            return requirement.BoolValue;
         }
         set
         {
            // Adds the bool requirement first if it is missing, so setting activation also
            // includes the section.
            createPowerSavingBoolRequirement().BoolValue = value;
            _powerSavingSectionIncluded = true;
            // Deactivating drops any timeout, while activating keeps an existing one.
            if (!value)
               removePowerSavingTimeout();
            // The section flag is raised as well because adding the bool requirement changes what
            // the section shows. The stored field is updated here to match the requirement list.
            FirePropertyChanged(nameof(PowerSavingSectionIncluded));
            FirePropertyChanged(nameof(PowerSavingActivate));
         }
      }
      public DisplayTimeout PowerSavingSelectedTimeout
      {
         // Returns null when the collection holds no timeout requirement.
         get { return getPowerSavingTimeout()?.PowerSavingSelectedTimeout; }
         set
         {
            // Null clears the choice by removing the timeout requirement.
            if (value == null)
               removePowerSavingTimeout();
            else
            {
               var timeoutRequirement = getPowerSavingTimeout();
               // If no timeout requirement exists yet, one is created and added before the choice
               // is stored on it.
               if (timeoutRequirement == null)
               {
                  timeoutRequirement = new DisplayTimeoutSystemRequirement();
                  powerSavingSystemRequirements.Add(timeoutRequirement);
               }
               // The requirement's own setter also updates its stored Value.
               timeoutRequirement.PowerSavingSelectedTimeout = value;
            }
            FirePropertyChanged(nameof(PowerSavingSelectedTimeout));
         }
      }

      internal void RefreshProperties()
      {
         // The section counts as included whenever a PowerSavingActive bool requirement exists,
         // whatever its BoolValue.
         _powerSavingSectionIncluded = powerSavingSystemRequirements.OfType<BoolSystemRequirement>().Any(r => r.Setting == SystemSetting.PowerSavingActive);
         FirePropertyChanged(nameof(PowerSavingSelectedTimeout));
         FirePropertyChanged(nameof(PowerSavingActivate));
         FirePropertyChanged(nameof(PowerSavingSectionIncluded));
      }

      private BoolSystemRequirement getPowerSavingBoolRequirement()
      {
         // Matches on Setting, so other bool requirements in the shared collection are ignored.
         return powerSavingSystemRequirements.OfType<BoolSystemRequirement>().FirstOrDefault(r => r.Setting == SystemSetting.PowerSavingActive);
      }

      private BoolSystemRequirement createPowerSavingBoolRequirement()
      {
         // Reuses an existing entry, so repeated calls never add a second one.
         var result = getPowerSavingBoolRequirement();
         if (result == null)
         {
            result = new BoolSystemRequirement(SystemSetting.PowerSavingActive) { BoolValue = false };
            powerSavingSystemRequirements.Add(result);
         }
         return result;
      }

      private DisplayTimeoutSystemRequirement getPowerSavingTimeout()
      {
         // The first DisplayTimeoutSystemRequirement found is used.
         return powerSavingSystemRequirements.OfType<DisplayTimeoutSystemRequirement>().FirstOrDefault();
      }

      private void removePowerSavingTimeout()
      {
         var timeoutRequirement = getPowerSavingTimeout();
         if (timeoutRequirement != null)
            powerSavingSystemRequirements.Remove(timeoutRequirement);
      }

      private readonly IReadOnlyList<DisplayTimeout> _availablePowerSavingTimeouts;
      /// <summary>
      /// Mirrors whether the bool requirement exists, and is kept in step by the setters and
      /// RefreshProperties.
      /// </summary>
      private bool _powerSavingSectionIncluded;
   }
}

#pragma warning restore 1591
