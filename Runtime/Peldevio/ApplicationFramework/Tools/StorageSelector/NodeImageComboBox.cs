/*
 * Fixes the image-drawing combo box to Node items.
 */
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;
namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public class NodeImageComboBox : ImageComboBox<Node>
    {
    }
}
