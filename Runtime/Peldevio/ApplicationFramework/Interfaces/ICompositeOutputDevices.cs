/*
 * Sends text to output devices and contacts, either its own lists or names passed in, holds a
 * parent of the same type, and converts both lists to and from strings.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICompositeOutputDevices
    {
        ICompositeOutputDevices ParentCompositeOutputDevices { get; set; }

        void Output(string text);
        void Output(string text, List<string> outputDeviceNames, List<string> contacts);
        List<string> OutputDevices { get; }
        List<string> Contacts { get; }
        string OutputDevicesStringConversion { get; set; }
        string ContactsStringConversion { get; set; }
    }
}
