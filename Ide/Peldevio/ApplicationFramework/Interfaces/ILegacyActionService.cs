using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Tells the actions of older versions apart (LegacyActionService implements it).
    /// </summary>
    public interface ILegacyActionService
    {
        bool IsLegacyAction(IAction action);
        string LegacyActionParameterInfoValue(IAction action);
    }
}
