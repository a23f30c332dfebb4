/*
 * Holds a screen's XAML, thumbnail, name, optional originating screen name and additional files,
 * for example for clipboard transfer under ClipboardFormat. The thumbnail BitmapSource is excluded
 * from serialization. OnSerializing encodes it as PNG into m_ThumbnailStream, OnSerialized
 * disposes that stream, and OnDeserialized rebuilds the bitmap from it. Consumers read the data
 * only through the explicit IScreenDataObject members, and only Xaml can be changed afterwards.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common
{

    [Serializable]
    public class ScreenDataObject : IScreenDataObject
    {

        /// <summary>
        /// Leaves every field null; AdditionalFiles then supplies an empty list on first access.
        /// </summary>
        public ScreenDataObject()
        {
        }

        public ScreenDataObject(string xaml, BitmapSource thumbnail, string name, AdditionalFileInfoList additionalFiles)
        {
            m_Xaml = xaml;
            _thumbnail = thumbnail;
            m_Name = name;
            m_AdditionalFiles = additionalFiles; 
        }

        /// <summary>
        /// Chains to the four-argument constructor and then also records the name of the screen the
        /// content came from.
        /// </summary>
        public ScreenDataObject(string xaml, BitmapSource thumbnail, string name, string originatingScreenName, AdditionalFileInfoList imagesFileName)
            : this (xaml, thumbnail, name, imagesFileName)
        {
             m_OriginatingScreenName = originatingScreenName;
        }
       
        /// <summary>
        /// The format string is the type's full name, so it identifies this payload on the
        /// clipboard.
        /// </summary>
        public static readonly string ClipboardFormat =  typeof(ScreenDataObject).FullName;

        private AdditionalFileInfoList m_AdditionalFiles;

        [NonSerialized]
        private BitmapSource _thumbnail;
        
        /// <summary>
        /// Creating the list lazily means the interface never hands out null, even when it was
        /// constructed with null or by the default constructor.
        /// </summary>
        private AdditionalFileInfoList AdditionalFiles
        {
            get
            {
                if (m_AdditionalFiles == null)
                {
                    m_AdditionalFiles = new AdditionalFileInfoList();
                }
                return m_AdditionalFiles;
            }
        }

        private readonly string m_Name;
        private readonly string m_OriginatingScreenName;

        /// <summary>
        /// Only filled during serialization; it carries the PNG bytes that stand in for the
        /// non-serialized thumbnail.
        /// </summary>
        private MemoryStream m_ThumbnailStream;
        private string m_Xaml;

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Each serialization gets a fresh stream, because the one from the previous run was
            // disposed in OnSerialized.
            m_ThumbnailStream = new MemoryStream();

            new BitmapHelper().WriteImageToStream(m_ThumbnailStream, _thumbnail, new PngBitmapEncoder());
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (m_ThumbnailStream != null)
                m_ThumbnailStream.Dispose();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Without a stored stream there is nothing to decode, so the thumbnail stays null.
            if (m_ThumbnailStream == null)
                return;

            // The using block disposes the stream once the bitmap has been created from it.
            using (MemoryStream stream = m_ThumbnailStream)
                _thumbnail = BitmapHelper.CreateBitmapSourceFromStream(m_ThumbnailStream);
        }

        #region IScreenDataObject Members

        string IScreenDataObject.Name
        {
            get { return m_Name; }
        }

        BitmapSource IScreenDataObject.Thumbnail
        {
            get { return _thumbnail; }
        }

        AdditionalFileInfoList IScreenDataObject.AdditionalFiles
        {
            get { return AdditionalFiles; }
        }

        string IScreenDataObject.Xaml
        {
            get { return m_Xaml; }
            set { m_Xaml = value; }
        }

        string IScreenDataObject.ClipboardFormat
        {
            get { return ClipboardFormat; }
        }

        string IScreenDataObject.OriginatingScreenName
        {
            get { return m_OriginatingScreenName; }
        }
        #endregion

        /// <summary>
        /// The clipboard format the screen designer view also accepts as screen content.
        /// </summary>
        public static readonly string ClipboardFormatCloneInfo = "ClipboardFormatCloneInfo";
    }

}
