/*
 * Gathers the UI elements produced by a GrGroup element's child converters and wraps them in one
 * group built by the screen editor commands. DoConvert starts a fresh child list and reads the
 * size before the base conversion runs. It reads the top and left position after the base
 * conversion. ChildConverted keeps only those children whose result is a UIElement.
 * AllChildrenConverted creates the group if any child was kept and then empties the list.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute("GrGroup")]
    public class GroupConverter : ConverterBase
    {
        private List<UIElement> children;

        private double left;
        public double Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        private double top;
        public double Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        private Size size;
        public Size Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        protected override void DoConvert()
        {
            children = new List<UIElement>();

            // Width comes from GrPosX and height from GrPosY. Size throws on negative values.
            Size = new Size(GetValueAsDouble(Elements.GrPosX), GetValueAsDouble(Elements.GrPosY));

            base.DoConvert();
            Top = double.Parse(GetValue("PosTop", true));
            Left = double.Parse(GetValue("PosLeft", true));
        }

        protected override void ChildConverted(ConverterBase childConverter)
        {
            UIElement element = childConverter.ConvertedObject as UIElement;
            if (element == null)
                return;

            children.Add(element);
            base.ChildConverted(childConverter);
        }

        protected override void AllChildrenConverted()
        {
            // With no collected children, no group is created and ConvertedObject keeps whatever
            // value it already had.
            if (children.Count > 0)
            {
                //create the new group object as a group object, also place the children inside
                // of this group.  
                IGroup o = ConverterApiService.CurrentScreenEditorCommands.CreateGroup(
                    new Rect(
                        new Point(Left, Top),
                        Size),
                        children.OfType<FrameworkElement>().ToList()
                    );

                // The group becomes click-through only when every collected child is disabled; a
                // single enabled child keeps it clickable.
                if (children.All(a => a.IsEnabled == false))
                {
                    ControlHelper.SetClickThroughProperties(o as UIElement);
                }
                
                ConvertedObject = o;
            }
            base.AllChildrenConverted();
            // The list is cleared after the base call, which drops the references to the children.
            children.Clear();
        }
    }
}
