/*
 * A plain list of Behavior instances that adds no members of its own.
 */
using System.Collections.Generic;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class StyleBehaviors : List<Behavior>
    {
    }
}
