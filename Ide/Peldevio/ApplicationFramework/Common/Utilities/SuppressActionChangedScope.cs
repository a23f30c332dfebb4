using System;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Represents that the <see cref="IAction.SuppressActionChanged"/> property for an object will be negated on scope enter and not negated on scope leave.
    /// </summary>
    public class SuppressActionChangedScope : IDisposable
    {
        private readonly IAction action;
        private readonly bool suppressActionChanged;

        /// <summary>
        /// Initializes a new instance of the SuppressActionChangedScope class.
        /// </summary>
        /// <param name="action">The IAction object.</param>
        public SuppressActionChangedScope(IAction action)
        {
            this.action = action;

            // Only a scope that switched suppression on switches it off, so nested scopes leave
            // the outer one in effect.
            if (action.SuppressActionChanged == false)
            {
                action.SuppressActionChanged = true;
                this.suppressActionChanged = true;
            }
        }

        /// <summary>
        /// Explicit, so the scope must be disposed through IDisposable, normally with a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.suppressActionChanged)
            {
                this.action.SuppressActionChanged = false;
            }
        }
    }
}
