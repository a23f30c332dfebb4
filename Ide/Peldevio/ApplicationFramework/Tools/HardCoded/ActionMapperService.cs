/*
 * Returns the action names offered for an object, picked by its runtime type. The interface method
 * forwards to a protected virtual method, so a derived class can change the list.
 */
using System;
using System.Collections.Generic;

using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
    public class ActionMapperService : IActionMapperService
    {
        protected virtual List<string> GetActionNames(object actionObject)
        {
            var actionsList = new List<string>();

            // WPF elements and WinForms controls, including derived types, get the same three
            // actions; any other object matches only by exact class name below, and gets an empty
            // list otherwise.
            if (actionObject is System.Windows.FrameworkElement ||
                actionObject is System.Windows.Forms.Control)
            {
                actionsList.Add("Custom Action");
                actionsList.Add("Toggle");
                actionsList.Add("Slider Value Change");
            }
            else if (actionObject.GetType().Name == "ToggleBaseButton")
            {
                actionsList.Add("BaseButton");
                actionsList.Add("BaseSlider");
            }

            return actionsList;
        }

        List<string> IActionMapperService.GetActionNames(object actionObject)
        {
            return GetActionNames(actionObject);
        }
    }
}
