using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The IDE's password strength rule: a blacklisted password (any case) is very weak whatever it
    /// holds; otherwise mixed case, digits and ! @ & add points, and Medium is the least that suffices.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class PasswordStrengthTests
    {
        private sealed class FolderSettings : IFileSettingsServiceIde
        {
            public string CommonApplicationDataFolder { get; set; }
            public string FileNameInCommonApplicationDataFolder(string fileName) => Path.Combine(CommonApplicationDataFolder, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PasswordValidator SharedValidator() => PasswordValidator.Instance;

        [Fact]
        public void BlacklistedPasswordIsVeryWeakAndPointsDecideTheRest()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PasswordStrengthTests");
            Directory.CreateDirectory(folder);
            new DictionarySerializer<string, int>().Serialize(Path.Combine(folder, PasswordValidator.BlacklistFileName),
                new Dictionary<string, int> { { Md5Helper.CalculateMd5Hash("abcdef12!").ToLowerInvariant(), 1 } });
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IFileSettingsServiceIde), new FolderSettings { CommonApplicationDataFolder = folder });
            try
            {
                // The shared validator loads the blacklist when its type is first set up, so it is reached only now.
                PasswordValidator validator = SharedValidator();

                Assert.Equal(PasswordStrength.VeryWeak, validator.GetStrength("ABCDEF12!"));
                Assert.Equal(PasswordStrength.Weak, validator.GetStrength("Abcdef12"));
                Assert.False(validator.IsStrengthSufficient(validator.GetStrength("Abcdef12")));
                Assert.Equal(PasswordStrength.Medium, validator.GetStrength("Abcdef13!"));
                Assert.True(validator.IsStrengthSufficient(validator.GetStrength("Abcdef13!")));
                // Every point at once (3 + 4 for the length) is still the strongest defined level.
                Assert.Equal(PasswordStrength.VeryStrong, validator.GetStrength("Abcdefghijkl13!"));
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
