namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
  #region Using Directives

  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Text;

  #endregion // Using Directives

  /// <summary>
  /// Provides base properties and methods for service classes which aggregate
  /// other output services.
  /// </summary>
  public class CompositeOutputDevices : Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices
  {
    #region CompositeOutputDevices Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="CompositeOutputDevices"/> class.
    /// </summary>
    public CompositeOutputDevices()
    {
      this.outputDevices = new List<string>();
      this.emails = new List<string>();
      this.outputBuffers = new Dictionary<string, Peldevio.ApplicationFramework.Interfaces.IOutputBuffer>();
    }

    #endregion // CompositeOutputDevices Construction

    #region CompositeOutputDevices Properties

    /// <summary>
    /// Gets the output devices which are to be composited under this service.
    /// </summary>
    /// <remarks>
    /// If the ParentCompositeOutputDevices is non-null, output is directed through it,
    /// together with the devices in this collection.
    /// </remarks>
    protected List<string> OutputDevices
    {
      get 
      {
        return outputDevices;
      }
    }

    /// <summary>
    /// Gets the contacts to which these output devices are to be directed.
    /// </summary>
    protected List<string> Contacts
    {
      get { return this.emails; }
    }

    /// <summary>
    /// A string-based conversion of the collection of output devices for 
    /// environments (e.g., SOAP serialization) which cannot serialize IList 
    /// classes.
    /// </summary>
    protected string OutputDevicesStringConversion
    {
      get 
      {
        return CreateSeparatedList(outputDevices); 
      }
      set 
      { 
        ParseSeparatedList(outputDevices, value); 
      }
    }

    /// <summary>
    /// A string-based conversion of the collection of contacts to whom the output devices run
    /// are addressed for environments (e.g., SOAP serialization) which cannot serialize IList 
    /// classes.
    /// </summary>
    protected string ContactsStringConversion
    {
      get 
      {
        return CreateSeparatedList(emails); 
      }
      set 
      {
        ParseSeparatedList(emails, value);
      }
    }

    /// <summary>
    /// The parent composite output devices object.
    /// </summary>
    protected Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices ParentCompositeOutputDevices
    {
      get { return this.parentCompositeOutputDevices; }
      set 
      {
        if (this.parentCompositeOutputDevices == value)
          return;
        this.parentCompositeOutputDevices = value;
      }
    }

    #endregion // CompositeOutputDevices Properties

    #region CompositeOutputDevices Methods

    /// <summary>
    /// Output the text to one or more devices and/or contacts.
    /// </summary>
    /// <param name="text">The text to output.</param>
    /// <remarks>
    /// The existing collections of devices and contacts are used; if a parent
    /// object is set, the output goes through it.
    /// </remarks>
    protected void Output(string text)
    {
      if(parentCompositeOutputDevices != null)
        this.parentCompositeOutputDevices.Output(text, outputDevices, emails);
      else
        this.OutputToDevices(text, outputDevices, emails);
    }

    private List<string> CombineLists(List<string> listA, List<string> listB)
    {
      List<string> returnList = new List<string>();
      returnList.AddRange(listA);
      returnList.AddRange(listB);
      return returnList;
    }

    /// <summary>
    /// Output the text to one or more devices and/or contacts.
    /// </summary>
    /// <param name="text">The text to output.</param>
    /// <param name="outputDevices">The names of the output devices to which the output 
    /// is to go.</param>
    /// <param name="contacts">The lists of emails to which the output is to go.</param>
    /// <remarks>
    /// If the parent object is there, the given collections are combined with the
    /// collections of this object and the call is made to the parent, which is the whole
    /// point of structuring this class as "CompositeOutputDevices."
    /// </remarks>
    protected void Output(string text, List<string> outputDevices, List<string> contacts)
    {
      if(parentCompositeOutputDevices != null)
      {
        List<string> devices = CombineLists(this.outputDevices, outputDevices);
        List<string> emails = CombineLists(this.emails, contacts);
        this.parentCompositeOutputDevices.Output(text, devices, emails);
      }
      else
        this.OutputToDevices(text, outputDevices, contacts);
    }

    private void CreateOuputBuffers(string output, List<string> outputList, Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF deviceManager, string name)
    {
      bool found = false;
      Peldevio.ApplicationFramework.Interfaces.IOutputBuffer buffer = null;
      foreach (string entry in outputList)
      {
        if (String.IsNullOrEmpty(entry))
          continue;
        if (name == null)
          name = entry;
        found = this.outputBuffers.TryGetValue(name, out buffer);
        if (!found)
          buffer = this.CreateBuffer(deviceManager, name);
        name = null;
        found = false;
        buffer.WriteToBuffer(output);
      }
    }

    private void OutputToDevices(string text, List<string> outputDevices, List<string> contacts)
    {
      Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF deviceManager = Core.Api.Service.ServiceContainerCF.Instance.GetService(typeof(Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF)) as Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF;
      if (deviceManager == null)
        return;

      // output each device
      this.CreateOuputBuffers(text, outputDevices, deviceManager, null);
      
      List<Peldevio.ApplicationFramework.Interfaces.IOutputDevice> allOutputDevices;

      if (contacts.Count != 0)
      {
        // get the email output device
        allOutputDevices = Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF>().OutputDevices;
        if(allOutputDevices.Count > 0)
        {
          Peldevio.ApplicationFramework.Interfaces.IEmailDevice email = (Peldevio.ApplicationFramework.Interfaces.IEmailDevice)allOutputDevices[0];
        }
      }
    }

    private string CreateSeparatedList(List<string> list)
    {
      StringBuilder builder = new StringBuilder();
      bool first = true;

      foreach (string entry in list)
      {
        if (first)
          first = false;
        else
          builder.Append(", ");
        builder.Append(entry);
      }

      if (builder.Length == 0)
        return null;
      return builder.ToString();
    }

    private Peldevio.ApplicationFramework.Interfaces.IOutputBuffer CreateBuffer(Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF deviceManager, string name)
    {
      //Create output buffer and add it to the output buffers
      Peldevio.ApplicationFramework.Interfaces.IOutputBuffer buffer;
      buffer = deviceManager.CreateBuffer(name);
      this.outputBuffers.Add(name, buffer);
      return buffer;
    }

    private List<string> ParseSeparatedList(List<string> list, string text)
    {
      list.Clear();
      if (text != null)
      {
        char[] separator = new char[] { ',' };
        string[] arrayOfDevices = text.Split(separator);
        for (int i = 0; i < arrayOfDevices.Length; ++i)
        {
          arrayOfDevices[i] = arrayOfDevices[i].Trim();
          list.Add(arrayOfDevices[i]);
        }
      }
      return list;
    }

    /// <exclude/>
    string Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.OutputDevicesStringConversion
    {
      get{ return this.OutputDevicesStringConversion; }
      set{ this.OutputDevicesStringConversion = value; }
    }

    /// <exclude/>
    string Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.ContactsStringConversion
    {
      get{ return this.ContactsStringConversion; }
      set{ this.ContactsStringConversion = value; }
    }

    Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices 
      Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.ParentCompositeOutputDevices
    {
      get{ return this.ParentCompositeOutputDevices; }
      set{ this.ParentCompositeOutputDevices = value; }
    }

    void Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.Output(string text)
    { this.Output(text); }

    void Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.Output( string text, List<string> outputDevices, List<string> contacts)
    {
      this.Output(text, outputDevices, contacts);
    }

    List<string> Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.OutputDevices
    {
      get{ return this.OutputDevices; }
    }

    List<string> Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices.Contacts
    {
      get{ return this.Contacts; }
    }

    #endregion

    #region CompositeOutputDevices Data

    readonly List<string> outputDevices;
    readonly List<string> emails;
    readonly Dictionary<string, Peldevio.ApplicationFramework.Interfaces.IOutputBuffer> outputBuffers;
    Peldevio.ApplicationFramework.Interfaces.ICompositeOutputDevices parentCompositeOutputDevices;

    #endregion // CompositeOutputDevices Data
  }
}
