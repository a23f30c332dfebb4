/*
 * Holds the bindable list of function keys for one screen and exposes it to the designer as a
 * sub-item container. Changes to the list are raised as a "FunctionKeys" property change and then
 * passed to the base handler. A new screen name is stored here and pushed into the list, which
 * stamps it onto its keys. An owner given to the constructor becomes the manager only if it
 * implements IFunctionKeyManager, and that manager is what the designer sees as Parent.
 */
using System;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.FunctionKey
{
    public class FunctionKeyContext : DesignerItemBase, IFunctionKeyContext
    {
        /// <summary>
        /// Created in the constructor with this context as its owner, so keys added to it receive
        /// this context as their owner.
        /// </summary>
        private FunctionKeys mFunctionKeys;
        private string mScreenName;
        private IFunctionKeyManager mFunctionKeyManager;

        public FunctionKeyContext()
        {
            // Starting from an empty name means a later assignment of an empty name is a no-op and
            // never reaches the list.
            mScreenName = String.Empty;
            mFunctionKeys = new FunctionKeys(this);
            // List edits are reported as a property change on this context through OnListChanged.
            mFunctionKeys.ListChanged += OnListChanged;
        }

        public FunctionKeyContext(IComponent owner)
            : this()
        {
            // The `as` cast leaves the manager null when the owner does not implement
            // IFunctionKeyManager, and Parent is then null too.
            FunctionKeyManager = owner as IFunctionKeyManager;
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BindingList<IFunctionKey> FunctionKeys
        {
            get
            {
                // Rebuilds the list with this context as owner if the field has been cleared.
                if (mFunctionKeys == null)
                {
                    mFunctionKeys = new FunctionKeys(this);
                }
                return mFunctionKeys;
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // The property notification is raised before the base class handles the list change.
            FirePropertyChanged("FunctionKeys");
            base.OnListChanged(sender, e);
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public IFunctionKeyManager FunctionKeyManager
        {
            get { return mFunctionKeyManager; }
            set { mFunctionKeyManager = value; }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public string ScreenName
        {
            get { return mScreenName; }
            set
            {
                // An equal value returns early, so the list is not re-stamped.
                if (mScreenName == value) return;
                mScreenName = value;
                if (mFunctionKeys != null)
                {
                    mFunctionKeys.ScreenName = value;
                }
            }
        }

        #region DesignerItemBase

        protected override object Parent
        {
            get { return FunctionKeyManager; }
        }

        /// <summary>
        /// A component that is not an IFunctionKey becomes null through the `as` cast and is looked
        /// up as null.
        /// </summary>
        protected override bool IsSubItemValid(IComponent component)
        {
            return FunctionKeys.Contains(component as IFunctionKey);
        }

        #endregion

        #region IFunctionKeyContext Members

        /// <summary>
        /// The explicit interface members forward to the public ones, so the same lazy creation and
        /// screen-name forwarding apply.
        /// </summary>
        BindingList<IFunctionKey> IFunctionKeyContext.FunctionKeys
        {
            get { return FunctionKeys; }
        }

        string IFunctionKeyContext.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        string IFunctionKeyContext.ScreenName
        {
            get
            {
                return ScreenName;
            }
            set
            {
                ScreenName = value;
            }
        }

        #endregion
    }
}
