/*
 * Lets a value of a numeric, bool, string or DateTime type trigger an action on a tag item that an
 * IInstantiatable has bound under an alias name. Each public extension overload forwards to one
 * private Execute helper per action. The helper looks the item up with GetBoundDataItem(aliasName)
 * and then calls the matching ITagActions method: ToggleTag, SetTag, ResetTag, IncrementAnalog,
 * DecrementAnalog, SetAnalog or SetString. The receiver value only decides which overload a call
 * binds to; any data written comes from the explicit value argument or from the tag action itself.
 * When no item is bound under the alias, every call returns without doing anything.
 */
using System;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Resources.Texts;


namespace Peldevio.ApplicationFramework.Tools.Actions
{
    /// <summary>
    /// Groups seven actions, each built from one private helper plus typed public wrappers. To
    /// support a new receiver type, add a wrapper to each region that should accept it and leave
    /// the helpers unchanged.
    /// </summary>
    public static class AliasActionExtensions
    {
        #region Toggle

        /// <summary>
        /// Shared body of all ToggleTag overloads, so a change to how toggling finds its target is
        /// made here once rather than in each of the ten typed wrappers.
        /// </summary>
        private static void ExecuteToggleTag(IInstantiatable instantiatable, string aliasName)
        {
            // GetBoundDataItem is asked afresh on each call, so rebinding the alias on the
            // instantiatable redirects later calls without any change here.
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            // A missing binding counts as nothing to do: the call returns silently instead of
            // throwing, so callers get no signal that the alias was not found.
            if (tagActions == null)
            {
                return;
            }

            tagActions.ToggleTag();
        }

        /// <summary>
        /// Example: 5.ToggleTag(inst, "Pump") toggles the item bound as "Pump", and
        /// 0.ToggleTag(inst, "Pump") does exactly the same, because the target comes from the alias
        /// lookup and not from the receiver value.
        /// </summary>
        public static void ToggleTag(this int inputInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this double inputDouble, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        /// <summary>
        /// The bool wrapper behaves like the numeric ones; a true or a false receiver gives the
        /// same toggle.
        /// </summary>
        public static void ToggleTag(this bool inputBool, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this float inputFloat, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this decimal inputDecimal, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this byte inputByte, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this short inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this ushort inputUInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        public static void ToggleTag(this uint inputUInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }

        /// <summary>
        /// No wrapper exists for sbyte, ulong or char. An extension receiver accepts only identity,
        /// reference or boxing conversions, so calls on those types fail to compile rather than
        /// widening to another overload.
        /// </summary>
        public static void ToggleTag(this long inputUInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteToggleTag(instantiatable, aliasName);
        }
        #endregion Toggle

        #region Set

        /// <summary>
        /// Same lookup-and-guard pattern as the toggle helper, ending in ITagActions.SetTag; what
        /// setting means for the item is decided by its ITagActions implementation.
        /// </summary>
        private static void ExecuteSetTag(IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.SetTag();
        }

        /// <summary>
        /// Ten typed wrappers with the same receiver types as the Toggle region, all forwarding
        /// unchanged to ExecuteSetTag.
        /// </summary>
        public static void SetTag(this int inputInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this double inputDouble, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this bool inputBool, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this float inputFloat, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this decimal inputDecimal, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this byte inputByte, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this short inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this ushort inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this uint inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }

        public static void SetTag(this long inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetTag(instantiatable, aliasName);
        }
        #endregion Set

        #region Reset

        /// <summary>
        /// Reset counterpart of ExecuteSetTag; an unbound alias again returns silently.
        /// </summary>
        private static void ExecuteResetTag(IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.ResetTag();
        }

        /// <summary>
        /// The receiver types mirror the Set region exactly, so any type that can set a tag can
        /// also reset it.
        /// </summary>
        public static void ResetTag(this int inputInt, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this double inputDouble, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this bool inputBool, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this float inputFloat, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this decimal inputDecimal, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this byte inputByte, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this short inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this ushort inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this uint inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }

        public static void ResetTag(this long inputShort, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteResetTag(instantiatable, aliasName);
        }
        #endregion Reset

        #region Increment

        /// <summary>
        /// Takes the caller's VariantValue as the step and hands it to IncrementAnalog unchanged by
        /// this helper, with no range or type check here, so any conversion or limit lives in the
        /// ITagActions implementation.
        /// </summary>
        private static void ExecuteIncrementAnalog(VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.IncrementAnalog(value);
        }

        /// <summary>
        /// Nine wrappers: unlike Toggle, Set and Reset there is no bool overload, so
        /// true.IncrementAnalog(...) does not compile. Example: 3.IncrementAnalog(step, inst,
        /// "Level") passes step, not 3, to the bound item.
        /// </summary>
        public static void IncrementAnalog(this int input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this double input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this float input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this decimal input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this byte input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this short input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this ushort input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this uint input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }

        public static void IncrementAnalog(this long input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteIncrementAnalog(value, instantiatable, aliasName);
        }
        #endregion Increment

        #region Decrement

        /// <summary>
        /// Mirror of ExecuteIncrementAnalog that ends in DecrementAnalog; the same VariantValue is
        /// forwarded without negation, so the direction comes only from which ITagActions method is
        /// called.
        /// </summary>
        private static void ExecuteDecrementAnalog(VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.DecrementAnalog(value);
        }

        /// <summary>
        /// Same nine receiver types as the Increment region, again without bool.
        /// </summary>
        public static void DecrementAnalog(this int input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this double input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this float input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this decimal input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this byte input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this short input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this ushort input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this uint input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }

        public static void DecrementAnalog(this long input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteDecrementAnalog(value, instantiatable, aliasName);
        }
        #endregion Decrement

        #region SetAnalog

        /// <summary>
        /// Writes the given VariantValue to the bound item through SetAnalog; as with the other
        /// helpers, an unbound alias is a silent no-op.
        /// </summary>
        private static void ExecuteSetAnalog(VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.SetAnalog(value);
        }

        public static void SetAnalog(this int input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);
        }

        /// <summary>
        /// SetAnalog, unlike Increment and Decrement, has a bool wrapper, which gives ten receiver
        /// types in this region.
        /// </summary>
        public static void SetAnalog(this bool input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);
        }

        public static void SetAnalog(this double input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);
        }

        public static void SetAnalog(this float input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);        
        }

        public static void SetAnalog(this decimal input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);          
        }

        public static void SetAnalog(this byte input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);            
        }

        public static void SetAnalog(this short input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);            
        }

        public static void SetAnalog(this ushort input, VariantValue value, IInstantiatable instantiatable, string aliasName )
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);            
        }

        public static void SetAnalog(this uint input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);                        
        }

        public static void SetAnalog(this long input, VariantValue value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetAnalog(value, instantiatable, aliasName);
        }
        #endregion SetAnalog

        #region SetString
        /// <summary>
        /// The only helper that takes a plain string value; it forwards value straight to
        /// SetString, with no null or empty check made here.
        /// </summary>
        private static void ExecuteSetString(string value, IInstantiatable instantiatable, string aliasName)
        {
            ITagActions tagActions = instantiatable.GetBoundDataItem(aliasName);

            if (tagActions == null)
            {
                return;
            }

            tagActions.SetString(value);
        }

        /// <summary>
        /// The receiver string is not what gets written: "old".SetString("new", inst, "Label")
        /// writes "new" to the item bound as "Label".
        /// </summary>
        public static void SetString(this string input, string value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetString(value, instantiatable, aliasName);
        }

        /// <summary>
        /// The DateTime receiver is neither formatted nor passed on; only the value string reaches
        /// the bound item.
        /// </summary>
        public static void SetString(this DateTime input, string value, IInstantiatable instantiatable, string aliasName)
        {
            ExecuteSetString(value, instantiatable, aliasName);

        }
        #endregion SetString

    }
}
