/*
 * An action that holds a settable action list and flattens into a single IAction.
 */
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMultiAction : IAction
    {
        #region Methods

        ActionList Actions { get; set; }

        IAction Flatten();        
        #endregion Methods
    }   
}
