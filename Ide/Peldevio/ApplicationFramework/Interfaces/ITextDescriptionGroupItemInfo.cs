/*
 * Cloneable group item with a read-only text description.
 */
using System;
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextDescriptionGroupItemInfo : IGroupItem, ICloneable
    {
        string Description { get; }
    }
}
