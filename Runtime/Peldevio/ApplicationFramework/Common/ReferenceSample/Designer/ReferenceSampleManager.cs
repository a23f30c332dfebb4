/*
 * Defines a sample designer component that holds a list of items, each item having a text and a
 * bound value. Each item raises ReceivedValue whenever its Value is assigned. The manager owns the
 * item list and turns any change to that list into a property-change notification for
 * ReferenceSampleItems, so a change to the collection looks like a change to one property. When
 * run through IStartup, the manager shows a fixed text through the message-box service.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Mappings;
using System.ComponentModel.Design;

using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Common.ReferenceSample.Designer
{
  /// <summary>
  /// A designer item that raises ReceivedValue each time its Value is assigned, in addition to any
  /// change handling the base class does.
  /// </summary>
  [PropertyPageAttribute("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"
      , Title = "ActionsPropertyPageTitle")]
  public class ReferenceSampleItem : ValueConnectionDesignerItemBase
  {
    // a constructor
    public ReferenceSampleItem()
    {
      // Starting with an empty string matches the DefaultValue("") below, so a new item counts as
      // unchanged from its default.
      Text = string.Empty;
    }

    [DefaultValue("")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public string Text
    {
      get { return _text; }
      set
      {
        _text = value;
        // Every assignment fires the notification, even when the new text equals the old one.
        FirePropertyChanged("Text");
      }
    }

    [PeldevioMappedCFEventAttribute("When databound Value arrives")]
    public event EventHandler ReceivedValue;

    public override object Value
    {
      get { return base.Value; }
      set
      {
        base.Value = value;
        // The event is raised only after base.Value has been stored, so handlers reading Value see
        // the new value; it fires on every assignment, including repeated or null values.
        OnReceivedValue();
      }
    }

    private void OnReceivedValue()
    {
      // With no subscribers the event field is null, and invoking it would throw.
      if (ReceivedValue == null)
      {
        return;
      }
      ReceivedValue(this, EventArgs.Empty);
    }
    private string _text;
  }

  /// <summary>
  /// It is mandatory to generate a container class for your Items.
  /// </summary>
  public class ReferenceSampleItems : OwnedList<ReferenceSampleItem>
  {
    /// <summary>
    /// Passes the owning component and the fixed element type to OwnedList, so the list knows its
    /// owner and what type its items must have.
    /// </summary>
    public ReferenceSampleItems(IComponent owner)
      : base(owner, typeof (ReferenceSampleItem))
    {
    }
  }

  /// <summary>
  /// A sample component which offer a collection of sample items of type 'ReferenceSampleItem'.
  /// </summary>
  [VNextGap(true, true)]
  [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.ReferenceSample.Designer.ReferenceSampleManagerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
  [DesignerPresentation("Functions", "Sample Designer (Only in debug mode and for education purpose)",
      "pack://application:,,,/ResourcesIde;component/Images/Designers/Sample_32x32.png")]
  [CustomTypeCodeDomSerializerOptions(true)]
  [DesignerRuntimeInstantiation(true,                           true,                 "SampleDesigner")]
  public class ReferenceSampleManager : DesignerItemBase, IStartup
  {
    /// <summary>
    /// The item list is created here and owned by this manager; the property has a private setter,
    /// so the instance is never replaced from outside.
    /// </summary>
    public ReferenceSampleManager()
    {
      const bool YES_WE_NEED_THIS = true;

      Description = string.Empty;
      ReferenceSampleItems = new ReferenceSampleItems(this);
      // The constant is true, so the ListChanged subscription always happens.
      if (YES_WE_NEED_THIS)
      {
        this.ReferenceSampleItems.ListChanged += ReferenceSampleItems_ListChanged;
      }
    }

    [PeldevioBrowsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
    public ReferenceSampleItems ReferenceSampleItems { get; private set; }

    [DefaultValue("")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [PeldevioDescription("Some description of my property")]
    public string Description
    {
      get { return _description; }
      set
      {
        _description = value;
        FirePropertyChanged("Description");
      }
    }

    protected virtual void Run()
    {
      ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(
        "Die statische Methode analysiert in Abhängigkeit vom angegebenen Zell-Steuerbyte die Inhalte aller Texteinträge und liefert die Länge des längsten Inhaltes im Texteintrag zurück.");
    }

    /// <summary>
    /// Reports any add, remove or item change in the list as a change to the ReferenceSampleItems
    /// property.
    /// </summary>
    private void ReferenceSampleItems_ListChanged(object sender, ListChangedEventArgs e)
    {
      FirePropertyChanged("ReferenceSampleItems");
    }

    //----------
    protected override string[] GetBuildFiles(string sourcePath,
        string fileName,
        TargetPlatform buildTarget)
    {
      // Returns exactly what the base implementation returns.
      return base.GetBuildFiles(sourcePath, fileName, buildTarget);
    }

    void IStartup.Init()
    {
    }

    /// <summary>
    /// Startup's Run goes through the protected virtual Run, so a subclass can change what happens
    /// by overriding it.
    /// </summary>
    void IStartup.Run()
    {
      Run();
    }

    private string _description;
  }
}
