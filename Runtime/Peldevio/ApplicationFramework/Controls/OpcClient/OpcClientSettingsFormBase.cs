/*
 * Base dialog for editing per-controller OPC client runtime settings. InitializeControllers loads
 * the settings list from the OPC client service and fills the supplied combo box with the names
 * that a derived form accepts through ShouldControllerBeIncluded. It then selects one name and
 * calls UpdateControls. CurrentControllerRunTimeSetting maps the combo text back to its setting
 * object, so derived forms edit the shared objects in m_ControllerRunTimeSettings directly.
 * CloseDialog with OK writes that whole list back to the startup path it was loaded from.
 * InitializeControllers must run before CurrentControllerRunTimeSetting, because it sets the combo
 * field that property reads.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service; 

namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
  /// <summary>
  /// Upon creation / initialization, provide your implementation for ShouldControllerBeIncluded method.
  /// </summary>
  public class OpcClientSettingsFormBase : Runtime.FormBase
  {
    private ComboBox m_ControllerCombo;
    protected IOpcClientServiceCF m_OpcClientService;

    /// <summary>
    /// Current controller setting is the currently selected controller plain and simple.
    /// </summary>
    protected ControllerRunTimeSetting CurrentControllerRunTimeSetting
    {
      get
      {
        ControllerRunTimeSetting setting;
        // Looks up by the combo's visible text, so it gives null when nothing is selected or the
        // text is not a loaded controller name.
        return m_ControllerRunTimeSettings.TryGetValue(m_ControllerCombo.Text, out setting) 
               ? setting 
               : null;
      }
    }
    
    protected IOpcClientServiceCF OpcClientService 
    { 
      get 
      { 
        // Resolves the service from the container on first use and caches it; if the container
        // returns null, the lookup is simply tried again on the next access.
        return m_OpcClientService 
               ?? (m_OpcClientService = Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceCF>()); 
      } 
    }

    protected SortedList<string, ControllerRunTimeSetting> m_ControllerRunTimeSettings;
    
    protected void InitializeControllers(ComboBox controllersComboBox, string initialSelectedController)
    {
      m_ControllerCombo = controllersComboBox;

      // controllerIndex counts only the included names, so it matches combo positions. For
      // example, with keys A, B, C, only A and C included and initial "C", C gets index 1, not 2.
      // selectedIndex stays 0, the first item, when the initial name is not found.
      int controllerIndex = 0;
      int selectedIndex = 0;

      m_ControllerRunTimeSettings =
        OpcClientService.LoadControllerRunTimeSettings(Peldevio.ApplicationFramework.Common.Utilities.PeldevioApplication.StartupPath);

      foreach (var controllerSettingKeyValuePair in m_ControllerRunTimeSettings)
      {
        if (ShouldControllerBeIncluded(controllerSettingKeyValuePair.Key))
        {
          controllersComboBox.Items.Add(controllerSettingKeyValuePair.Key);
          if (initialSelectedController == controllerSettingKeyValuePair.Key)
          {
            selectedIndex = controllerIndex;
          }
          controllerIndex++;
        }
      }

      // Setting SelectedIndex on an empty combo would throw, so with no included controllers
      // nothing is selected and UpdateControls is not called.
      if (controllersComboBox.Items.Count > 0)
      {
        controllersComboBox.SelectedIndex = selectedIndex;
        UpdateControls();
      }

    } // InitializeControllers


    /// <summary>
    /// The default excludes every controller, so a derived form that does not override this gets an
    /// empty combo.
    /// </summary>
    protected virtual bool ShouldControllerBeIncluded(string controllerName)
    {
      return false;
    }
    
    /// <summary>
    /// Override to specify how should the controls be updated upon this dialog form creation and
    /// upon this dialog form controller selection changing
    /// </summary>
    protected virtual void UpdateControls()
    { }

    /// <summary>
    /// Call this method to properly close this dialog
    /// </summary>
    protected virtual void CloseDialog(DialogResult dialogResult)
    {
      // Only OK persists; any other result just closes. The save writes every loaded setting,
      // including controllers that were left out of the combo.
      switch (dialogResult)
      {
        case DialogResult.OK:
          OpcClientService.SaveControllerRunTimeSettings(m_ControllerRunTimeSettings, Peldevio.ApplicationFramework.Common.Utilities.PeldevioApplication.StartupPath);
          break;
      }

      DialogResult = dialogResult;
      Close();
    }

    protected void ShowFullKeyboard(Rectangle rectangle)
    {
      // When no keyboard helper is available, no keyboard is shown and the call does nothing.
      IKeyboardHelper keyboardHelper = Peldevio.ApplicationFramework.Common.Utilities.KeyboardHelperFactory.KeyboardHelper;

      if(keyboardHelper != null)
      {
        keyboardHelper.ShowFullKeyboard(rectangle);
      }
    }

    protected void ShowNumericKeyboard(Rectangle rectangle)
    {
      IKeyboardHelper keyboardHelper = Peldevio.ApplicationFramework.Common.Utilities.KeyboardHelperFactory.KeyboardHelper;

      if(keyboardHelper != null)
      {
        keyboardHelper.ShowNumericKeyboard(rectangle);
      }
    }

  } // class OpcClientSettingsFormBase
} // namespace Peldevio.ApplicationFramework.Controls.OpcClient
