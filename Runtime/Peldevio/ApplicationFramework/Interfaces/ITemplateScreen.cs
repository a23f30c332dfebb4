/*
 * A cloneable template screen, known by its name and its RenderModes value.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITemplateScreen : ICloneable
    {
        string Name { get; }
        RenderModes RenderMode { get; }
    }
}
