/*
 * Behaves exactly as StringConverter and adds no members of its own.
 */
using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class MultiTextConverter : StringConverter
    {
    }
}
