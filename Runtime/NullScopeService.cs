using System;

using Storage.Threading;

/// <summary>
/// A scope service that accepts every observer and hands out scopes
/// that do nothing
/// </summary>
internal class NullScopeService : IScopeService
{
    public bool RegisterObserver(IScopeObserver observer)
    {
        return true;
    }

    public IDisposable RequestScope(string scopeId, string id, Action onEntryComplete = null, 
        Action onExitComplete = null, int waitTimeInMilliseconds = 10000)
    {
        return new NullScope();
    }

    private class NullScope : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
