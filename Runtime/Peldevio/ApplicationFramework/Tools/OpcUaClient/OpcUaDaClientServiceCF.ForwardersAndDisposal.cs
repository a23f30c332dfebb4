/*
 * Routes each explicit IOpcUaDaClientService call to the class's own method of the same name and
 * returns that awaited result unchanged. DisposeAsync tears down at most once through its
 * disposing and disposed flags, and it disconnects and releases the SDK wrapper only after
 * initialization.
 */
using System;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient;
#pragma warning restore S101


internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, Core.Api.Lifecycle.IStoppable
{

  /// <summary>
  /// Reached only through an IOpcUaDaClientService reference, because this is an explicit
  /// implementation.
  /// </summary>
  async Task<bool> IOpcUaDaClientService.ConnectAsync(uint clientConnectionId, string userName, string password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval)
  {
    return await ConnectAsync(clientConnectionId, userName, password, maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval);
  }

  async Task<(bool, object[], bool[])> IOpcUaDaClientService.ReadAsync(uint clientConnectionId, int[] cookies)
  {
    return await ReadAsync(clientConnectionId, cookies);
  }

  async Task<(bool, int[], int)> IOpcUaDaClientService.ReplaceAllDataItemsAsync(uint clientConnectionId, OpcUaAddressDescriptor[] addresses)
  {
    return await ReplaceAllDataItemsAsync(clientConnectionId, addresses).ConfigureAwait(false);
  }

  /// <summary>
  /// Unsubscribes from all data items of the specified <paramref name="clientConnectionId" /> .
  /// </summary>
  /// <param name="clientConnectionId">The client connection identifier.</param>
  /// <returns>
  /// <see langword="true" /> on success; <see langword="false" /> otherwise.
  /// </returns>
  async Task<bool> IOpcUaDaClientService.UnSubscribeAllAsync(uint clientConnectionId)
  {
    return await UnSubscribeAllAsync(clientConnectionId);
  }

  async Task<bool> IOpcUaDaClientService.UnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
  {
    return await UnSubscribeAsync(clientConnectionId, cookies, count);
  }

  /// <summary>
  /// Performs tasks to free unmanaged resources.
  /// </summary>
  private async Task DisposeAsync()
  {
    // If either flag is set, teardown has already run or is running, so a repeated call returns at
    // once.
    if (!m_IsDisposed && !m_IsDisposing)
    {
      m_IsDisposing = true;
      if (m_Initialized)
      {
        // Connections are dropped first, and Cleanup and wrapper disposal start only after this
        // completes.
        await DisconnectAllOnShutDownAsync().ConfigureAwait(false);
        Cleanup();
        if (m_UaClientSdkWrapper != null)
        {
          m_UaClientSdkWrapper.Dispose();
          m_UaClientSdkWrapper = null;
        }
      }
      // This flag is set even when the instance was never initialized.
      m_IsDisposed = true;
    }
  }
}
