// Stand-in for System.IO.BACnet.Serialize.APDU: the header of a confirmed service request.
namespace System.IO.BACnet.Serialize
{
    public static class APDU
    {
        /// <summary>
        /// Writes the PDU type, the segments and APDU length accepted, the invoke id and the service.
        /// </summary>
        public static void EncodeConfirmedServiceRequest(EncodeBuffer buffer, BacnetPduTypes type, BacnetConfirmedServices service, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxAdpu, byte invokeId)
        {
            buffer.Add((byte)type);
            buffer.Add((byte)((byte)maxSegments | (byte)maxAdpu));
            buffer.Add(invokeId);
            buffer.Add((byte)service);
        }
    }
}
