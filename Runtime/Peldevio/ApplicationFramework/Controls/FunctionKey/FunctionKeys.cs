/*
 * Keeps function keys in an owned list and makes sure each key added through Add, InsertItem or
 * AddingNew gets the list's owner and current screen name. Changing the screen name and finishing
 * initialization both re-stamp every key already in the list. Add logs and swallows any exception,
 * so callers are not told about a failure.
 */
using System;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.FunctionKey
{
    public class FunctionKeys : OwnedList<IFunctionKey>, IFunctionKeys
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FunctionKeys));
        /// <summary>
        /// Empty by default; InitializeFunctionKey skips empty names, so keys keep their own screen
        /// name until a non-empty one is set.
        /// </summary>
        private string mScreenName = string.Empty;

        public FunctionKeys(IComponent owner)
            : base(owner, typeof(FunctionKey))
        {
        }

        /// <summary>
        /// Hides the base Add, so it runs only when called through a FunctionKeys reference; any
        /// exception is logged and not rethrown.
        /// </summary>
        public new void Add(IFunctionKey item)
        {
            try
            {
                base.Add(item);
                InitializeFunctionKey(item);
            }
            catch (Exception e)
            {
                Log.Error($"Unable to add FunctionKey '{item.Name}'. Reason: {e.Message}");
            }
        }

        public string ScreenName
        {
            get { return mScreenName; }
            set
            {
                if (mScreenName == value) return;
                mScreenName = value;
                UpdateScreenName();
            }
        }

        /// <summary>
        /// Supplies a new FunctionKey that already carries the owner and screen name, instead of
        /// letting the base create the object.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            IFunctionKey item = new FunctionKey();
            InitializeFunctionKey(item);
            e.NewObject = item;
        }

        protected override void InsertItem(int index, IFunctionKey item)
        {
            InitializeFunctionKey(item);
            base.InsertItem(index, item, item.Name);
        }

        /// <summary>
        /// The name argument is ignored; the key's own Name is passed on, as in the two-argument
        /// overload.
        /// </summary>
        protected override void InsertItem(int index, IFunctionKey item, string name)
        {
            InitializeFunctionKey(item);
            base.InsertItem(index, item, item.Name);
        }

        private void InitializeFunctionKey(IFunctionKey fkey)
        {
            var owner = Owner;
            if (owner != null)
            {
                // Owner is assigned only when non-null, so a list without an owner leaves the
                // key's existing owner in place.
                fkey.Owner = Owner;
            }

            if (!string.IsNullOrEmpty(ScreenName))
            {
                fkey.ScreenName = ScreenName;
            }
        }

        protected override void EndInit()
        {
            // Runs after base initialization so that keys loaded during initialization get the
            // screen name set.
            base.EndInit();
            UpdateScreenName();
        }

        private void UpdateScreenName()
        {
            // Re-applies both the owner and the screen name to every key.
            foreach (var fkey in this)
            {
                InitializeFunctionKey(fkey);
            }
        }
    }
}
