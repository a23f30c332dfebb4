namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// this class implements all controllers which are integrated in the application
    /// </summary>
    /// <remarks>If you are writing your own controller, do not implement this class. Otherwise your controllers won't be integrated in the application.</remarks>
    public class Controller : IController
    {
        private readonly string m_BrandName;
        private readonly string m_ProtocolName;
        private string imageSource;
        private string brandImageSource;


        /// <summary>
        /// Initializes a new instance of the Controller class with a given brand name and a give protocol name.
        /// </summary>
        /// <param name="brandName">the name of the manufacturer of the controller.</param>
        /// <param name="protocolName">specifies which protocol is used for the communication. All controllers of the same brand don't necessarily use the.
        /// same protocol so this parameter is required.</param>
        public Controller(string brandName, string protocolName)
        {
            m_BrandName = brandName;
            m_ProtocolName = protocolName;
        }

        /// <summary>
        /// gets the name of the manufacturer of the controller.
        /// </summary>
        protected string BrandName
        {
            get { return m_BrandName; }
        }

        /// <summary>
        /// gets the name of the protocol which the controller uses.
        /// </summary>
        protected string ProtocolName
        {
            get { return m_ProtocolName; }
        }

        #region IController Members
        /// <summary>
        /// The image paths start as null and can also be set through the IController interface.
        /// </summary>
        protected string ImageSource
        {
            get { return imageSource; }
            set { imageSource = value; }
        }

        protected string BrandImageSource
        {
            get { return brandImageSource; }
            set { brandImageSource = value; }
        }

        /// <summary>
        /// The interface members forward to the protected properties, so the interface returns
        /// exactly the values stored here.
        /// </summary>
        string IController.BrandName
        {
            get { return BrandName; }
        }

        string IController.ProtocolName
        {
            get { return ProtocolName; }
        }

        string IController.ImageSource
        {
            get { return ImageSource; }
            set { ImageSource = value; }
        }

        string IController.BrandImageSource
        {
            get { return BrandImageSource; }
            set { BrandImageSource = value; }
        }
        #endregion
    }
}
