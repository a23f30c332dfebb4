/*
 * An adorner that raises a Changed event and can start or end an animation.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDynamicsAdorner
    {
        event EventHandler Changed;
        void StartAnimation();
        void EndAnimation();
    }
}
