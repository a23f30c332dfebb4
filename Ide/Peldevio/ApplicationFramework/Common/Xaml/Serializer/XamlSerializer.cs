/*
 * Converts WPF framework elements to and from XAML text for a designer, carrying script event
 * handlers across the round trip. Before writing, the handlers currently hooked up in the
 * designer's screen window and elements are copied into script event attached properties, so that
 * they are written out with the XAML. After reading, those properties are read back and each named
 * handler is hooked up again through the script event service. When UseNamespaces is on, a
 * generated clr-namespace mapping is added to the root on save and removed on load, so both sides
 * must use the same setting. The designer host and script event service are fetched from the
 * service provider on each use, and most steps are skipped when it is null.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

using log4net;

#endregion

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
	public class XamlSerializer : IXamlSerializer
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(XamlSerializer));
		private readonly IServiceProvider serviceProvider;
		/// <summary>
		/// Defaults to false, so namespace mapping is off until a caller sets it.
		/// </summary>
		private bool useNamespaces;
		private const string DefaultNamespaceMappingPrefix = "Peldevio.ApplicationFramework.Generated";

		public XamlSerializer(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}

        protected virtual IPeldevioDesignerHost DesignerHost
		{
			get
			{
				if (this.serviceProvider == null)
					return null;
                return this.serviceProvider.GetService(typeof(IPeldevioDesignerHost)) as IPeldevioDesignerHost;
			}
		}

		protected virtual bool UseNamespaces
		{
			get
			{
				return this.useNamespaces;
			}
			set
			{
				this.useNamespaces = value;
			}
		}

		/// <summary>
		/// A null list gives an empty string. OfType&lt;object&gt; drops null entries before
		/// writing.
		/// </summary>
		protected virtual string Serialize(IList<FrameworkElement> elementsToSerialize)
		{
			// This must run before writing, because the XAML only carries the script events that
			// sit in the attached properties at that moment.
			this.DeserializeScriptEvents();

			if (elementsToSerialize != null)
			{
				XmlDocument document = this.Serialize(elementsToSerialize.OfType<object>().ToArray());
				if (this.UseNamespaces)
				{
					document = AddNamespaces(document);
				}
				return document.InnerXml;
			}

			return String.Empty;
		}

		protected virtual IList<FrameworkElement> Deserialize(string stringToDeserialize)
		{
			try
			{
				// Null or empty input gives an empty list without parsing.
				if(!String.IsNullOrEmpty(stringToDeserialize))
				{
					XmlDocument doc = new XmlDocument();
					doc.InnerXml = stringToDeserialize;

					// An XML declaration is put in front only when one is missing, so text that
					// already starts with one is left as it is.
					if (doc.FirstChild.NodeType != XmlNodeType.XmlDeclaration)
						doc.InsertBefore(doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty), doc.FirstChild);
					IList<FrameworkElement> loadedElements = this.Deserialize(doc);
					return loadedElements;
				}
				else
					return new List<FrameworkElement>();
			}
			catch (Exception ex)
			{
				// Any failure, including a malformed XML string, reaches the caller as a
				// XamlParseException that carries the message and the innermost exception.
				throw new XamlParseException(ex.Message, ex.GetBaseException());
			}
		}

		protected virtual IList<FrameworkElement> Deserialize(XmlDocument xmlDocument)
		{
			if (serviceProvider != null)
			{
				// Mappings are stripped only when a service provider exists and UseNamespaces is
				// on, so this matches what AddNamespaces wrote on save.
				if (this.UseNamespaces)
				{
					RemoveNamespaces(xmlDocument);
				}
			}

			List<FrameworkElement> loadedElements = GetFrameworkElements(xmlDocument);

			// deserialize script events from script event properties
			this.DeserializeScriptEvents(loadedElements);

			return loadedElements;
		}

		private List<FrameworkElement> GetFrameworkElements(XmlDocument xmlDocument)
		{
			List<FrameworkElement> loadedElements = new List<FrameworkElement>();

			StringReader stringReader = new StringReader(xmlDocument.InnerXml);
			using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
			{
				object loadedObject = null;
				try
				{
					loadedObject = XamlReader.Load(xmlReader);
				}
				catch (XamlParseException e) // report it and re-throw
				{
					logger.Error("GetFrameworkElements - Parse error loading xaml", e);
					throw;
				}

				// An ArrayList root is how Serialize(params object[]) writes more than one object,
				// so it is unpacked back into separate elements; any other root is treated as a
				// single element.
				if (loadedObject.GetType() == typeof(ArrayList))
				{
					foreach (FrameworkElement loaded in loadedObject as ArrayList)
					{
						loadedElements.Add(loaded);
					}
				}
				else
				{
					FrameworkElement loaded = loadedObject as FrameworkElement;
					loadedElements.Add(loaded);
				}
			}

			return loadedElements;
		}

		/// <summary>
		/// A missing file gives null. A XAML parse error is logged and also gives null, and a root
		/// of another type than T gives null through the as cast.
		/// </summary>
		public T Deserialize<T>(string filePath) where T : class
        {
            if (File.Exists(filePath) == false)
            {
                return null;
            }

		    try
			{
            using (FileStream fs = File.OpenRead(filePath))
            {
                    return XamlReader.Load(fs) as T;
            }
		    }
            catch (XamlParseException e)
			{
                logger.ErrorFormat(string.Format("Could not deserialize. Error in file {0}", filePath), e);
				return null;
			}
        }

        /// <summary>
        /// serializes a number of objects and returns an XmlDocument that 
        /// represents these objects.
        /// </summary>
        /// <param name="objects"></param>
        /// <returns></returns>
        public XmlDocument Serialize(params object[] objects)
        {
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;
            xws.IndentChars = new string(' ', 4);

            StringBuilder sb = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(sb, xws))
            {
                // A single object is written as the root itself, so saving one element and loading
                // it back yields a one-item list with no ArrayList wrapper.
                if (objects.Length == 1)
                    XamlWriter.Save(objects[0], xmlWriter, null);
                else
                    XamlWriter.Save(new ArrayList(objects), xmlWriter, null);
            }
            // The indented text is parsed again into a new document, so the caller can edit
            // attributes before taking InnerXml.
            return new XmlDocument() { InnerXml = sb.ToString() };
        }

		private XmlDocument AddNamespaces(XmlDocument doc)
		{
            IPeldevioDesignerHost dhost = this.DesignerHost;

            // Without a designer host the document is returned unchanged, with no mapping added
            // and x:Class kept.
            if (dhost != null)
            {
                // With a site name of "Screen1" this gives
                // xmlns:Peldevio.ApplicationFramework.Generated="clr-namespace:Screen1". The prefix
                // must match the one RemoveNamespaces strips on load.
				XmlElement rootElement = doc.DocumentElement;
				// Add custom properties to root element
                rootElement.SetAttribute("xmlns:" + DefaultNamespaceMappingPrefix, "clr-namespace:" + dhost.RootComponent.Site.Name);
				// Remove x:Class attribute because -
                // this is always needed/(managed by us) for the screens - AND -
                // messes with design time parsing
				rootElement.RemoveAttribute("x:Class");
            }

			return doc;
		}

		private void DeserializeScriptEvents()
		{
            IPeldevioDesignerHost dhost = this.DesignerHost;

            // Without a designer host, or when its root designer is not an IScreenRootDesigner, no
            // properties are updated and the XAML is written with whatever script events the
            // elements already hold.
            if (dhost == null)
            {
                return;
            }

			IScreenRootDesigner designer = this.DesignerHost.RootDesigner as IScreenRootDesigner;
			if (designer == null)
				return;

			// deserialize script events in all window elements
		    var windowElem = designer.ScreenWindow as FrameworkElement;

			// The window is handled on its own because it is not taken from the Elements
			// collection.
			DeserializeScriptEventsInElement(windowElem);
			foreach (FrameworkElement element in designer.Elements)
            {
				DeserializeScriptEventsInElement(element);
            }
		}

		private void DeserializeScriptEventsInElement(FrameworkElement element)
		{
			ScriptEventList eventInfoList = GetScriptEventsFromScriptEventProperties(element);
			// An element with no hooked-up handlers has its property cleared rather than set to an
			// empty list, so stale events from an earlier save are not written again.
			if (0 == eventInfoList.Count)
				ScriptProperties.ClearScriptEvents(element);
			else
				ScriptProperties.SetScriptEvents(element, eventInfoList);
		}

		private ScriptEventList GetScriptEventsFromScriptEventProperties(FrameworkElement element)
        {
            ScriptEventList eventInfoList = new ScriptEventList();

			// For each event that has a handler, one entry pairs the event name with the handler
			// method name, as the service reports them.
			foreach (EventDescriptor item in this.ScriptEventService.GetHookedUpEvents(element))
			{
                string handlerName = this.ScriptEventService.GetEventHandlerName(element, item);
				EventHandlerInfo eventInfo = new EventHandlerInfo(item.Name, handlerName);

				eventInfoList.Add(eventInfo);
			}

            return eventInfoList;
        }


        /// <summary>
        /// Desearializes all script events for all elements in the given list
        /// </summary>
        /// <param name="elements"></param>
        public void DeserializeScriptEvents(List<FrameworkElement> elements)
        {
            // Each root and every FrameworkElement below it in the visual tree is visited.
            foreach (FrameworkElement element in elements)
            {
                //first process the root element itself (which is not included by VisualTreeNavigator.FindElementsOfType)
                DeserializeScriptEventsInAllControls(element);

                //now all children with type FrameworkElement
                foreach (FrameworkElement child in VisualTreeNavigator.FindElementsOfType(element, typeof(FrameworkElement), true))
                {
                    DeserializeScriptEventsInAllControls(child);
                }
            }
			
        }

        /// <summary>
        /// check if the given element has script events attached and add the event handlers 
        /// of these events in the code behind.
        /// </summary>
		/// <param name="element">framework element whose script events to deserialize (recursively) </param>
        private void DeserializeScriptEventsInAllControls(FrameworkElement element)
        {
			//get all subelements with script events if element is an items control
			if (element is ItemsControl)
			{
				ItemsControl parent = element as ItemsControl;
				foreach (FrameworkElement item in parent.Items.OfType<FrameworkElement>())
				{
					DeserializeScriptEventsInAllControls(item);
				}
			}

            ScriptEventList list = ScriptProperties.GetScriptEvents(element);

            //nothing to do if no script events defined
            if (null == list)
                return;

            DeserializeScriptEvents(element, list);
        }

		private void DeserializeScriptEvents(FrameworkElement element, ScriptEventList eventList)
		{
			// Without the script event service the stored events stay in the properties and no
			// handler is hooked up.
			if (this.ScriptEventService == null)
				return;
			EventDescriptorCollection events = this.ScriptEventService.GetEvents(element);
			foreach (IEventHandlerInfo eventInfo in eventList)
			{
				// Events are matched by name against the element's descriptors; a name the element
				// lacks is logged as a warning and skipped, and the remaining events are still
				// hooked up.
				EventDescriptor eventDesc = events[eventInfo.EventName];
				if (null == eventDesc)
				{
					logger.WarnFormat("Event {0} not found on the element {1}", eventInfo.EventName, element.Name);
					continue;
				}

				this.ScriptEventService.HookupEvent(element, eventDesc, eventInfo.MethodName);

			}
		}

		private void RemoveNamespaces(XmlDocument doc)
		{
			// Only the mapping attribute is removed; the x:Class attribute dropped by
			// AddNamespaces is not put back.
			XmlElement rootElement = doc.DocumentElement;
			if (rootElement != null)
				rootElement.RemoveAttribute("xmlns:" + DefaultNamespaceMappingPrefix);

		}

		#region IXamlSerializer Members

		string IXamlSerializer.Serialize(IList<FrameworkElement> elementsToSerialize)
		{
			return this.Serialize(elementsToSerialize);
		}

		IList<FrameworkElement> IXamlSerializer.Deserialize(string stringToDeserialize)
		{
			return this.Deserialize(stringToDeserialize);
		}

		/// <summary>
		/// The designer host is exposed through the interface as a plain IDesignerHost and is null
		/// when no service provider or host is available.
		/// </summary>
		System.ComponentModel.Design.IDesignerHost IXamlSerializer.DesignerHost
		{
			get { return this.DesignerHost; }
		}

		bool IXamlSerializer.UseNamespaces
		{
			get
			{
				return this.UseNamespaces;
			}
			set
			{
				this.UseNamespaces = value;
			}
		}

		IList<FrameworkElement> IXamlSerializer.Deserialize(XmlDocument xmlDocument)
		{
			return this.Deserialize(xmlDocument);
		}

		#endregion

		private IScriptEventService ScriptEventService
		{
			// With a null service provider this getter returns null.
			get { return this.serviceProvider == null ? null : this.serviceProvider.GetService(typeof(IScriptEventService)) as IScriptEventService; }
		}
	}
}
