/*
 * Gives framework elements placeholder display content when they have none, and never overwrites
 * existing values. A text item with null or empty text gets a default resource text if it is a
 * Label, and its type name otherwise. Any other content control with null content gets its type
 * name as content. The interface method is the only entry point.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ScreenObjectDecorator
{
    public class ScreenObjectDecoratorService : IScreenObjectDecoratorService
    {
        #region Methods

        private void SetPropertiesOnItem(FrameworkElement item)
        {
            // This check comes first, so a UserControl is skipped even when it also implements
            // ITextItem.
            if (item is System.Windows.Controls.UserControl)
            {
                return;
            }

            if (item is ITextItem)
            {
                SetText(item as ITextItem);
            }
            else if (item is System.Windows.Controls.ContentControl)
            {
                System.Windows.Controls.ContentControl itemAsContentControl = (System.Windows.Controls.ContentControl)item;
                if (itemAsContentControl.Content == null)
                {
                    // For example, a Button with no content would then show "Button".
                    itemAsContentControl.Content = item.GetType().Name;
                }
            }
        }

        private void SetText(ITextItem item)
        {
            if (item == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(item.Text))
            {
                return;
            }

            if (item is Label)
            {
                item.Text = TextsIde.DefaultTextInLabel;
            }
            else
            {
                item.Text = item.GetType().Name;
            }
        }

        void IScreenObjectDecoratorService.SetPropertiesOnFrameworkElement(FrameworkElement item)
        {
            SetPropertiesOnItem(item);
        }

        #endregion
    }
}
