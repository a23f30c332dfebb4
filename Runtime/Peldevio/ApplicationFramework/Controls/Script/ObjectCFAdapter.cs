/*
 * Root adapter with do-nothing defaults: no wrapped object, an empty name, and property names
 * returned unchanged. The explicit interface members forward to the virtual ones, so overrides in
 * derived adapters also serve IObjectCFAdapter and IScriptObject callers.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public abstract class ObjectCFAdapter : IObjectCFAdapter, IScriptObject
    {
        #region IObjectAdapter Members

        public virtual object AdaptedObject
        {
            get { return null; }
            // Values assigned here are discarded; derived adapters override both accessors.
            set { }
        }

        public virtual string Name
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// The is test also matches subclasses of NullAdapter, so any of them reports false.
        /// </summary>
        public bool IsNotNull { get { return !(this is NullAdapter); } }

        public virtual string GetAdaptedProperty(string propertyName)
        {
            // Identity mapping, so a name such as "Visible" comes back as "Visible".
            return propertyName;
        }
        #endregion

        #region IObjectCFAddapter Members

        object IObjectCFAdapter.AdaptedObject
        {
            get
            {
                return this.AdaptedObject;
            }
            set
            {
                this.AdaptedObject = value;
            }
        }

        string IObjectCFAdapter.Name
        {
            get { return Name; }
        }

        bool IObjectCFAdapter.IsNotNull
        {
            get { return IsNotNull; }
        }

        #endregion

        #region IScriptObject Members

        object IScriptObject.Source
        {
            get { return AdaptedObject; }
        }

        #endregion

    }
}
