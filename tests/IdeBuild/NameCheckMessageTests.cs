using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Xunit;

namespace Tests.IdeBuild
{
    // The name service's checks format their messages from IDE texts; a text no resx held was a
    // null format, so refusing a too long or reserved name threw instead of reporting it.
    public class NameCheckMessageTests
    {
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

        private sealed class Constraints : INamingConstraints
        {
            public ISet<string> ReservedSystemNames { get; } = new HashSet<string>();

            public ISet<string> ReservedApplicationNames { get; } = new HashSet<string>();

            public bool IsNameLengthValid(int nameLength, int systemPathMaxLength, int systemFileExtensionsMaxLength) => true;
        }
    }
}
