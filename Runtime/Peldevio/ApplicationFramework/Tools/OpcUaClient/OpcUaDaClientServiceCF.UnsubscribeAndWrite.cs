/*
 * Turns the lower-level unsubscribe and write calls, which return 0 on success, into boolean
 * results, with a per-item flag for each write.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Opc.Ua;
using Variant = Opc.Ua.Variant;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
  internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService
  {
    /// <summary>
    /// Beendet das Lesen vom OpcUa Server.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> OpcUaUnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
    {
      // Since count is unsigned, this catches only zero, which counts as success without a server
      // call.
      if (count <= 0)
        return true;

      return (await this.OpcUnSubscribeAsync(clientConnectionId, cookies, count)) == 0;
    }

    /// <summary>
    /// Schreibt die Werte eines Arrays in den OpcUa Server.
    /// </summary>
    public async System.Threading.Tasks.Task<(bool successful, bool[] resultArray)> OpcUaWriteValuesArrayAsync(uint clientConnectionId, int[] cookies, object[] writeValues)
    {
      var result = false;
      var count = System.Convert.ToUInt32(cookies.Length);
      var resultArray = new bool[count];
      // OpcWriteAsync fills one error code per cookie; 0 means that item was written.
      var errors = new int[count];
      var values = ConvertToVariants(writeValues);
      result = await this.OpcWriteAsync(clientConnectionId, cookies, count, values, errors) == 0;
      // If the call fails, every entry of resultArray stays false.
      if (result)
      {
        // For example, errors {0, 5} gives resultArray {true, false}.
        for (int i = 0; i < (int)count; i++)
          resultArray[i] = errors[i] == 0;
      }

      return (result, resultArray);
    }
  }
}
