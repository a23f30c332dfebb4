namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Data;

/// <summary>
/// Interaction logic for DataItemActionValueControl.xaml
/// </summary>
public class DataItemActionValueControl
  : UserControl,
    INotifyPropertyChanged,
    IComponentConnector
{
  public static readonly RoutedEvent ValueChangedEvent =
    EventManager.RegisterRoutedEvent(
      "ValueChanged",
      RoutingStrategy.Bubble,
      typeof(RoutedEventHandler),
      typeof(DataItemActionValueControl));

  private readonly NotifyPropertyChangedHelper _mNotifyPropertyChanged;
  private double _currentValue;
  private bool _contentLoaded;

  public DataItemActionValueControl()
  {
    this.InitializeComponent();

    _mNotifyPropertyChanged = new NotifyPropertyChangedHelper(this);
  }

  public double CurrentValue
  {
    get { return _currentValue; }
    set
    {
      if (_currentValue != value)
      {
        _currentValue = value;
        _mNotifyPropertyChanged.FirePropertyChanged(
          () => this.CurrentValue);
        this.OnCurrentValueChanged();
      }
    }
  }

  public event RoutedEventHandler ValueChanged
  {
    add
    {
      this.AddHandler(ValueChangedEvent, value);
    }

    remove
    {
      this.RemoveHandler(ValueChangedEvent, value);
    }
  }

  private static void OnViewChanged(DependencyObject sender,
                    DependencyPropertyChangedEventArgs e)
  {
    var control = (DataItemActionValueControl) sender;

    control.OnCurrentValueChanged();
  }

  private void OnCurrentValueChanged()
  {
    this.RaiseEvent(
      new RoutedEventArgs(DataItemActionValueControl.ValueChangedEvent, this.CurrentValue));
  }

  event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
  {
    add
    {
      this._mNotifyPropertyChanged.PropertyChanged += value;
    }

    remove
    {
      this._mNotifyPropertyChanged.PropertyChanged -= value;
    }
  }

  [DebuggerNonUserCode]
  [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
  public void InitializeComponent()
  {
    if (_contentLoaded)
    {
      return;
    }

    _contentLoaded = true;
    Uri resourceLocater =
      new Uri("/Ide;component/peldevio/applicationframework/tools/action/actioneditors/dataitemactionvaluecontrol.xaml", UriKind.Relative);

    Application.LoadComponent(this, resourceLocater);
  }

  [DebuggerNonUserCode]
  [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  void IComponentConnector.Connect(
    int connectionId,
    object target)
  {
    _contentLoaded = true;
  }
}
