/*
 * Cloneable item identified by its name within a named group.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IGroupItem : ICloneable
  {
    string Name { get; set; }
    string Group { get; set; }
  }
}
