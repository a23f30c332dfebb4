using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// The password check a login rests on: a stored hash accepts its own password and refuses any other.
    /// </summary>
    public class PasswordHashingServiceTests
    {
        private const string Salt = "project salt";

        private readonly IPasswordHashingService service = new PasswordHashingService(new PasswordHasherCF(), Salt);

        [Fact]
        public void StoredHashAcceptsItsPasswordAndRefusesAnother()
        {
            byte[] hash = service.HashPassword("s3cret");

            Assert.True(service.ValidatePassword("s3cret", hash));
            Assert.False(service.ValidatePassword("S3cret", hash));
            Assert.False(service.ValidatePassword("s3cret", null));
            Assert.False(service.NeedsMigration(hash));
        }

        [Fact]
        public void LegacyHashIsStillAcceptedAndMarkedForMigration()
        {
            byte[] legacyHash = new PasswordHasherCF().GetPasswordHash("s3cret", Salt);

            Assert.True(service.ValidatePassword("s3cret", legacyHash));
            Assert.False(service.ValidatePassword("other", legacyHash));
            Assert.True(service.NeedsMigration(legacyHash));
        }
    }
}
