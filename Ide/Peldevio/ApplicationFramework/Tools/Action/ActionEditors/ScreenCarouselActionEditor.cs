/*
 * Narrows the base object picker editor to ScreenCarousel objects, showing a localized prompt
 * while nothing is selected.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Action editor whose picker lists only ScreenCarousel objects.
    /// </summary>
    public class ScreenCarouselActionEditor : ObjectCollectionActionEditor
    {
        public ScreenCarouselActionEditor() : base()
        {
        }

        protected override Type ObjectType
        {
            get
            {
                // Handed to the picker as its ObjectType by the base constructor, before this
                // class's constructor body runs.
                return typeof(global::Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel.ScreenCarousel);
            }
        }

        protected override string UnSelectedText
        {
            get
            {
                return TextsIde.SelectScreenCarouselText;
            }
        }
    }
}
