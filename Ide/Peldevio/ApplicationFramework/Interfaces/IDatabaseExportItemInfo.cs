/*
 * A cloneable text-description group item that also names a database.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDatabaseExportItemInfo : ITextDescriptionGroupItemInfo, ICloneable
    {
        string DatabaseName { get; }
    }
}
