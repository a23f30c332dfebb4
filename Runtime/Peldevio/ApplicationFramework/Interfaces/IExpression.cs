/*
 * Grouped, cloneable script expression with a description, which can also clone itself into the
 * current project.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IExpression : IGroupItem, ICloneable, IProtectableItem, IPublic, IProjectGuid
  {
    string Description { get; set; }
    string Script { get; set; }
    IExpression CloneToCurrentProject();
  }
}
