/*
 * Handler signature for value changes, using the Core.Api.DataSource event-args type.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public delegate void ValueChangedEventHandler(object sender, Core.Api.DataSource.ValueChangedEventArgs e);
}
