/*
 * Defines a TextBox subclass mapped by attribute to PasswordTextBoxCF. Its only behaviour of its
 * own is a type-wide default of centered vertical content alignment.
 */
namespace Peldevio.ApplicationFramework.Controls
{
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Linq.Expressions;
    using System.Windows;
    using Common;
    using Core.Component.Api.ComponentModel;
    using Security;
    using Core.Controls.Api.Attributes;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Mappings;
    using Resources;

    [MappedCFType(typeof(PasswordTextBoxCF))]
    public class PasswordTextBox : TextBox
    {
        static PasswordTextBox()
        {
            // Overriding the metadata changes only the default for this type. A value set on an
            // instance or in a style still wins over it.
            var defaultMetaData = new FrameworkPropertyMetadata(System.Windows.VerticalAlignment.Center);
            System.Windows.Controls.Control.VerticalContentAlignmentProperty.OverrideMetadata(typeof(PasswordTextBox), defaultMetaData);
        }
    }
}
