using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Xunit;

namespace Tests.IdeProject
{
    // The project manager's name service: a component dropped on a designer gets its type's name
    // numbered past the names its container holds, and a name based on another is numbered on
    // from that name's trailing digits (from one when it has none).
    public class NameCreationServiceTests
    {
        [Fact]
        public void ANewComponentGetsTheFirstNumberItsContainerDoesNotHold()
        {
            INameCreationService service = new NameCreationService(new Constraints());
            using (var container = new Container())
            {
                container.Add(new Component(), "Valve_1");

                Assert.Equal("Valve_2", service.CreateName(container, typeof(Valve)));
            }
        }

        [Fact]
        public void ANameBasedOnAnotherIsNumberedPastItsTrailingDigitsOrFromOne()
        {
            INameCreationService service = new NameCreationService(new Constraints());
            using (var container = new Container())
            {
                container.Add(new Component(), "Motor1");
                container.Add(new Component(), "Motor12");

                Assert.Equal("Motor2", service.CreateName(container, "Motor"));
                Assert.Equal("Motor13", service.CreateName(container, "Motor12"));
            }
        }

        // A too long or reserved name is refused with the check's message formatted from the IDE texts.
        [Fact]
        public void ATooLongOrReservedNameIsRefusedWithItsMessage()
        {
            var constraints = new Constraints();
            constraints.ReservedSystemNames.Add("tags");
            INameCreationService service = new NameCreationService(constraints);

            string errorMessage = null;
            Assert.False(service.IsValidFileName(new string('a', 210), ref errorMessage));
            Assert.Contains("62", errorMessage);

            errorMessage = null;
            Assert.False(service.IsValidName("Tags", ref errorMessage));
            Assert.Contains("Tags", errorMessage);
        }

        private sealed class Valve : Component
        {
        }

        private sealed class Constraints : INamingConstraints
        {
            public ISet<string> ReservedSystemNames { get; } = new HashSet<string>();

            public ISet<string> ReservedApplicationNames { get; } = new HashSet<string>();

            public bool IsNameLengthValid(int nameLength, int systemPathMaxLength, int systemFileExtensionsMaxLength) => true;
        }
    }
}
