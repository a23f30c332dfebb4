/*
 * Supplies a do-nothing implementation of IAppearanceCommands on top of CommandServiceBase, so a
 * derived class overrides only the members it supports. Unless overridden, queries report no
 * appearance, return null or an empty fill list, and setters, apply, commit, revert and font-size
 * calls do nothing. FillInfoList goes through GetFillInfoList, so overriding that method also
 * changes the property.
 */
using System;
using System.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    public abstract class AppearanceCommandsBase : CommandServiceBase, IAppearanceCommands
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceProvider">Service provider from which this command can obtain any service it needs to complete its task.</param>
        public AppearanceCommandsBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #region IAppearanceCommands Members
  
        /// <summary>
        /// Reports false for any target, null included, so callers treat the object as having no
        /// appearance to edit.
        /// </summary>
        public virtual bool HasAppearance(object target)
        {
            return false;
        }

        /// <summary>
        /// Returns false for any collection, including an empty or null one.
        /// </summary>
        public virtual bool HasAppearance(ICollection targets)
        {
            return false;
        }

        public virtual List<IFillInfo> FillInfoList
        {
            get
            {
                // Passes null as the object, so an override of GetFillInfoList decides what the
                // general list holds.
                return GetFillInfoList(null);
            }
        }

        public virtual List<IFillInfo> GetFillInfoList(object obj)
        {
            // A new empty list is created on each call, so callers may modify it without affecting
            // later calls.
            return new List<IFillInfo>();
        }

        /// <summary>
        /// Each default getter here returns null and each setter discards the value, so a write
        /// followed by a read still yields null.
        /// </summary>
        public virtual IFontInfo DefaultFontInfo
        {
            get { return null; }
            set { }
        }

        public virtual IFillInfo DefaultFillInfo
        {
            get { return null; }
            set { }
        }

        public virtual IStrokeInfo DefaultStrokeInfo
        {
            get { return null; }
            set { }
        }

        public virtual IEffectsInfo DefaultEffectsInfo
        {
            get { return null; }
            set { }
        }

        public virtual IEffectInfo DefaultEffectInfo
        {
            get { return null; }
            set { }
        }
        
        /// <summary>
        /// Returns null for every T.
        /// </summary>
        public virtual T GetDefaultInfo<T>() where T : class, IAppearanceInfo
        {
            return null;
        }
        
        public virtual void ApplyDefaultInfo<T>(T modifiedInfo) where T : class, IAppearanceInfo
        {
        }

        /// <summary>
        /// The property name is ignored and null is returned.
        /// </summary>
        public virtual T GetInfo<T>(string propertyName) where T : class ,IAppearanceInfo
        {
            return null;
        }

        public virtual void ApplyInfo<T>(string propertyName,T modifiedInfo) where T : class, IAppearanceInfo
        {
        }

        /// <summary>
        /// Commit and revert are no-ops, so the undo text is dropped.
        /// </summary>
        public virtual void CommitAppearance(string undoText)
        {
        }

        public virtual void RevertAppearance()
        {
        }

        public virtual IAppearanceAdapter SelectedAppearanceAdapter
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null before iterating.
        /// </summary>
        public virtual List<IAppearanceAdapter> GetSelectedAppearanceAdapters()
        {
            return null;
        }

        /// <summary>
        /// Font size changes do nothing unless overridden.
        /// </summary>
        public virtual void IncreaseFontSize()
        {

        }

        public virtual void DecreaseFontSize()
        {
            
        }
        #endregion
    }
}
