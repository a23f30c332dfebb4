/*
 * Exposes the form that owns a control through the read-only OwnerForm.
 */
namespace Peldevio.ApplicationFramework.Controls
{
    using Peldevio.ApplicationFramework.Controls.Controls;

    public interface IOwnedControl
    {
        Form OwnerForm { get; }
    }
}
