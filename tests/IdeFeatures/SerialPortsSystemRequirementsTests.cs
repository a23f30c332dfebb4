using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The system requirements page's serial ports section: a loaded port beyond the three fixed ones
    /// becomes a row, and editing the row edits (or drops) the port's requirement in the page's list.
    /// </summary>
    public sealed class SerialPortsSystemRequirementsTests
    {
        private const string Ns = "Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements.";

        [Fact]
        public void LoadedPortRowEditsItsRequirement()
        {
            var ide = typeof(ISystemRequirements).Assembly;
            var requirements = (IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(ide.GetType(Ns + "SystemRequirement", true)));
            var port = Activator.CreateInstance(ide.GetType(Ns + "SerialPortSystemRequirement", true), 40);
            port.GetType().GetProperty("SerialPortTypeValue").SetValue(port, SerialPortType.RS232);
            requirements.Add(port);
            var section = Activator.CreateInstance(ide.GetType(Ns + "SerialPortsControlViewModel", true), BindingFlags.Public | BindingFlags.Instance, null, new object[] { requirements }, null);

            ide.GetType(Ns + "ISystemRequirementsViewModel", true).GetMethod("NotifyPowerSavingChange").Invoke(section, null);
            var row = ((IEnumerable)section.GetType().GetProperty("DynamicComPorts").GetValue(section)).Cast<object>().Single();

            row.GetType().GetProperty("SelectedType").SetValue(row, "RS485");
            Assert.Equal("RS485", port.GetType().GetProperty("Value").GetValue(port));

            row.GetType().GetProperty("IsActivated").SetValue(row, false);
            Assert.Empty(requirements);
        }
    }
}
