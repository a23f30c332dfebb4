/*
 * Serializable description of a screen: name, background colour as text, position, size, popup
 * flag, template screen name and border style. Position and size are System.Drawing types with
 * integer coordinates, not the WPF double-based ones.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class is used to serialize and deserialize a WPF screen.
    /// </summary>
    [DataContract]
    public class ScreenDataContract
    {
        private string m_Name;
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Kept as plain text; nothing here checks its format.
        /// </summary>
        private string m_BackgroundColor;
        [DataMember]
        public string BackgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        private Point m_ScreenPosition;
        [DataMember]
        public Point ScreenPosition
        {
            get { return m_ScreenPosition; }
            set { m_ScreenPosition = value; }
        }

        private Size m_ScreenSize;
        [DataMember]
        public Size ScreenSize
        {
            get { return m_ScreenSize; }
            set { m_ScreenSize = value; }
        }

        /// <summary>
        /// No field has an initializer, so anything never set, or absent when deserialized, keeps
        /// its default: null strings, a zero point and size, false, and the enum's zero value.
        /// </summary>
        private bool m_PopupScreen;
        [DataMember]
        public bool PopupScreen
        {
            get { return m_PopupScreen; }
            set { m_PopupScreen = value; }
        }
        private string m_TemplateScreen;
        [DataMember]
        public string TemplateScreen
        {
            get { return m_TemplateScreen; }
            set { m_TemplateScreen = value; }
        }

        private ScreenBorderStyle m_BorderStyle;
        [DataMember]
        public ScreenBorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; }
        }
    }
}
