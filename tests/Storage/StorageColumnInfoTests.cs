using System;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Storage;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// A column's name and type, kept by the type's name.
    /// </summary>
    public sealed class StorageColumnInfoTests
    {
        [Fact]
        public void AColumnOfATypeFromAnotherLibraryKeepsItsType()
        {
            IStorageColumnInfo column = new StorageColumnInfo("Address", typeof(Uri));

            Assert.Equal(typeof(Uri), column.Type);
        }
    }
}
