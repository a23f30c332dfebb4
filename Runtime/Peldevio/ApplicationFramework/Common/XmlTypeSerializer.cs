using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using log4net;

namespace Peldevio.ApplicationFramework.Common
{
    public class XmlTypeSerializer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XmlTypeSerializer));
        private static XmlTypeSerializer instance;
        public XmlTypeSerializer()
        {
            instance = this;
        }

        public static XmlTypeSerializer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XmlTypeSerializer();
                }
                return instance;
            }
        }


        private object CreateObject(Type type)
        {
            if (type == null)
            {
                return null;
            }

            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// <para>       Serialize an object to XML.</para>
        /// </summary>
        /// <typeparam name="T">T is configuration type.</typeparam>
        /// <param name="xmlFilePath">The xml files source.</param>
        /// <param name="objectToSave">the object to save.</param>
        public virtual void Save<T>(string xmlFilePath, T objectToSave) where T : class
        {
            this.DoSave(xmlFilePath, typeof(T), objectToSave);
        }

        /// <summary>
        /// <para>       Serialize an object to XML.</para>
        /// </summary>
        /// <param name="xmlFilePath">The xml file source.</param>
        /// <param name="objectType">The type of the tobe serialized object</param>
        /// <param name="objectToSave">the object to save.</param>
        public virtual void Save(string xmlFilePath, Type objectType, object objectToSave)
        {
            this.DoSave(xmlFilePath, objectType, objectToSave);
        }


        private void DoSave(string xmlFilePath, Type objectType, object objectToSave)
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(xmlFilePath, writerSettings))
            {
                XmlSerializer serializer = new XmlSerializer(objectType, string.Empty);
                serializer.Serialize(writer, objectToSave);
            }
        }


        /// <summary>
        /// <para> Load XML file then convert it to be specific object.</para>
        /// </summary>
        /// <typeparam name="T">T is config type.</typeparam>
        /// <param name="xmlFilePath">The XML file source.</param>
        /// <returns>Object Type T</returns>
        public virtual T Load<T>(string xmlFilePath) where T : class
        {
            return this.DoLoad(xmlFilePath, typeof(T)) as T;
        }

        /// <summary>
        /// <para> Load XML file then convert it to be specific object.</para>
        /// </summary>
        /// <param name="xmlFilePath">The XML file source.</param>
        /// <param name="objectType">The tobe created configuration object type.</param>
        /// <returns>Instance of a class which type was passed as objectType</returns>
        public virtual object Load(string xmlFilePath, Type objectType)
        {
            return this.DoLoad(xmlFilePath, objectType);
        }

        private object DoLoad(string xmlFilePath, Type objectType)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings() ;
            object objectToLoad = null;

            try
            {
                using (XmlReader xmlReader = XmlReader.Create(xmlFilePath, readerSettings))
                {
                    XmlSerializer serializer = new XmlSerializer(objectType, string.Empty);

                    objectToLoad = serializer.Deserialize(xmlReader);
                    if(objectToLoad == null)
                        throw new ArgumentNullException("objectToLoad");

                    return objectToLoad;
                }
            }
            catch (Exception ex)
            {
                log.Error("Could not load config file: " + xmlFilePath, ex);
                objectToLoad = this.CreateObject(objectType); 
                MakeSupportInitializable(objectToLoad);
            }
            finally
            {
                MakeSupportInitialized(objectToLoad);
            }

            return objectToLoad;
        }

        private void MakeSupportInitializable(object obj)
        {
            if(!(obj is ISupportInitialize)) return;
            ((ISupportInitialize)obj).BeginInit();
        }

        private void MakeSupportInitialized(object obj)
        {
            if (!(obj is ISupportInitialize)) return;
            ((ISupportInitialize)obj).EndInit();
        }
    }
}
