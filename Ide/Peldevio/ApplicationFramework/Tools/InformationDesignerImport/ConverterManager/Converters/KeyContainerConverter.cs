/*
 * Before the base conversion runs, records whether a key container is global or local to a screen,
 * and for a local one takes the screen name from the GrSXGraphic converter. KeyConverter reads
 * both properties through its parent converter.
 */
#region Usings

using System.Xml;

#endregion


namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("KeyContainer")]
    public class KeyContainerConverter : ConverterBase
    {
        #region Properties

        public bool IsGlobalKey { get; set; }
        public string ScreenName { get; private set; }

        #endregion


        #region ConverterManager.Converters.IElementConverter Members

        public override void Convert(XmlNode xmlNode)
        {
            this.ScreenName = string.Empty;
            // Any parent node other than GrSXGraphic makes the keys in this container global.
            this.IsGlobalKey = xmlNode.ParentNode.Name != "GrSXGraphic";
            if (!this.IsGlobalKey)
            {
                var graphicBlockConverter = this.ConverterManager.GetConverter("GrSXGraphic") as GraphicBlockConverter;
                this.ScreenName = graphicBlockConverter.ScreenName;
                
            }
            base.Convert(xmlNode);
        }

        #endregion
    }
}
