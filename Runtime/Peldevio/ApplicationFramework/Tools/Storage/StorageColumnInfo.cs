using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using Peldevio.ApplicationFramework.Interfaces.Storage;

    /// <summary>
    /// Implementation of column information.
    /// </summary>
    public class StorageColumnInfo : IStorageColumnInfo
    {
        /// <summary>
        /// Creates a new instance of the type <see cref="StorageColumnInfo"/>.
        /// </summary>
        public StorageColumnInfo()
        {
        }

        /// <summary>
        /// Creates a new instance of the type <see cref="StorageColumnInfo"/> from the given name and type.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="type">The type of the column.</param>
        public StorageColumnInfo(string name, Type type)
        {
            this.Name = name;
            this.TypeName = type.AssemblyQualifiedName;
        }

        #region IStorageColumnInfo

        string IStorageColumnInfo.Name
        {
            get
            {
                return Name;
            }

            set
            {
                Name = value;
            }
        }

        /// <summary>
        /// Gets the .NET <see cref="Type"/> of the column.
        /// </summary>
        Type IStorageColumnInfo.Type
        {
            get
            {
                return Type.GetType(this.TypeName);
            }

            set
            {
                TypeName = value.AssemblyQualifiedName;
            }
        }

        #endregion

        /// <summary>
        /// Gets and sets the name of the column.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the fully qualified .NET type name of the column.
        /// </summary>
        public string TypeName { get; set; }

    }
}
