/*
 * Component that binds a key code to down and up events, each raisable through a matching Fire
 * method. It also carries action and screen names, security properties and groups, and flags for
 * the pressed state.
 */
using Peldevio.ApplicationFramework.Interfaces.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFunctionKey : IComponent
  {
    Keys KeyCode { get; set; }

    string Name { get; }

    string ScreenName { get; set; }

    string FunctionKeyName { get; }

    event EventHandler KeyDown;

    void FireFunctionKeyDown();

    event EventHandler KeyUp;

    void FireFunctionKeyUp();

    string ActionName { get; set; }

    bool IsFunctionKeyDownConnected { get; }

    bool IsFunctionKeyUpConnected { get; }

    /// <summary>
    /// This property is write-only, so the owner can be assigned but not read back through this
    /// contract.
    /// </summary>
    IComponent Owner { set; }

    ISecurityPropertiesCF SecurityProperties { get; set; }

    IList<ISecurityGroup> SecurityGroups { get; set; }

    bool IsDown { get; set; }

    bool WaitingForRealKeyUp { get; set; }
  }
}
