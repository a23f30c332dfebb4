/*
 * Builds the editor panel for an action that targets one LED, with three combo boxes stacked to
 * choose the LED, its color and its frequency. The LED names come from the LED service, and the
 * colors and frequencies come from the LedColor and LedFrequency enums. All three lists are filled
 * once, in the constructor. Picking an LED writes its name as the action's object name, and
 * picking a color or frequency writes the combo's index into parameter 0 or 1. Assigning a
 * different Action reverses the flow: it selects the matching LED and restores both indexes from
 * the stored parameter values.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors;

public class LedActionEditor : ActionEditor
{
    /// <summary>
    /// Root control handed out through Control; it holds the combos in the order LED, color,
    /// frequency.
    /// </summary>
    private readonly StackPanel stackPanel;

    private readonly ImageTextComboBox ledComboBox;

    private readonly ImageTextComboBox colorComboBox;

    private readonly ImageTextComboBox frequencyComboBox;

    /// <summary>
    /// Item sources for the combos; each combo is bound to its list before the list is filled.
    /// </summary>
    private readonly BindingList<ImageTextStructureInfo> leds;

    private readonly BindingList<ImageTextStructureInfo> colors;

    private readonly BindingList<ImageTextStructureInfo> frequencies;

    private ILedService ledService;

    protected override IAction Action
    {
        get
        {
            return base.Action;
        }
        set
        {
            // Only a different action triggers reselection, so setting the same instance again
            // leaves the current combo choices alone.
            if (base.Action != value)
            {
                base.Action = value;
                // Runs after base.Action is replaced because setting SelectedIndex fires the
                // SelectionChanged handlers, which write into base.Action; run earlier, they would
                // write into the previous action.
                this.SelectActionObject();
            }
        }
    }

    public override object Control => this.stackPanel;

    protected override int Height => 115;

    public LedActionEditor()
    {
        this.leds = new BindingList<ImageTextStructureInfo>();
        this.ledComboBox = new ImageTextComboBox();
        this.ledComboBox.UnselectedText = TextsIde.SelectLed;
        this.ledComboBox.ItemsSource = this.leds;
        this.ledComboBox.ItemStyle = ItemStyles.Text;
        this.ledComboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnLedSelectionChanged);
        this.colorComboBox = new ImageTextComboBox();
        this.colorComboBox.UnselectedText = TextsIde.SelectColor;
        this.colors = new BindingList<ImageTextStructureInfo>();
        this.colorComboBox.ItemsSource = this.colors;
        this.colorComboBox.ItemStyle = ItemStyles.Text;
        this.colorComboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnColorSelectionChanged);
        this.frequencyComboBox = new ImageTextComboBox();
        this.frequencyComboBox.UnselectedText = TextsIde.SelectFrequency;
        this.frequencies = new BindingList<ImageTextStructureInfo>();
        this.frequencyComboBox.ItemsSource = this.frequencies;
        this.frequencyComboBox.ItemStyle = ItemStyles.Text;
        this.frequencyComboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnFrequencySelectionChanged);
        this.stackPanel = new StackPanel();
        this.stackPanel.Children.Add(this.ledComboBox);
        this.stackPanel.Children.Add(this.colorComboBox);
        this.stackPanel.Children.Add(this.frequencyComboBox);
        // Each list is filled once, here, after its combo has been bound to it.
        this.PopulateLeds();
        this.PopulateColors();
        this.PopulateFrequencies();
    }

    private ILedService LedService
    {
        get
        {
            // A null result is not kept, so each access tries the lookup again until the service
            // can be found.
            if (this.ledService == null)
            {
                this.ledService = ServiceContainerCF.GetServiceSafe<ILedService>();
            }
            return this.ledService;
        }
    }

    private void OnLedSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignores a change that leaves no item selected, so the object name keeps its last value.
        if (!(this.ledComboBox.SelectedItem is ImageTextStructureInfo imageTextStructureInfo))
        {
            return;
        }
        base.Action.ActionMethodInfo.ObjectName = imageTextStructureInfo.Name;
    }

    private void OnColorSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Parameter 0 holds the color as its zero-based position in the color list; with no color
        // selected, SelectedIndex is -1 and that value is stored.
        ActionParameterInfoList actionParameterInfoList = (ActionParameterInfoList)base.Action.ActionMethodInfo.ActionParameterInfo;
        if (actionParameterInfoList != null && actionParameterInfoList.Count > 0)
        {
            actionParameterInfoList[0].Value = this.colorComboBox.SelectedIndex;
        }
    }

    private void OnFrequencySelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ActionParameterInfoList actionParameterInfoList = (ActionParameterInfoList)base.Action.ActionMethodInfo.ActionParameterInfo;
        // Parameter 1 holds the frequency index in the same way; a list with fewer than two
        // entries gets nothing written.
        if (actionParameterInfoList != null && actionParameterInfoList.Count > 1)
        {
            actionParameterInfoList[1].Value = this.frequencyComboBox.SelectedIndex;
        }
    }

    private void SelectActionObject()
    {
        int index = 0;
        // Walks the displayed items in order and selects the first whose Name equals the action's
        // object name; if none matches, no combo changes and no parameter is restored.
        foreach (ImageTextStructureInfo item in this.ledComboBox.Items)
        {
            if (item.Name == base.ActionObjectName)
            {
                this.ledComboBox.SelectedIndex = index;
                this.UpdateParameterSelections();
                return;
            }
            index++;
        }
    }

    private void UpdateParameterSelections()
    {
        ActionParameterInfoList actionParameterInfoList = (ActionParameterInfoList)base.Action.ActionMethodInfo.ActionParameterInfo;
        // Restores each selection only when its slot exists; for example, a list of one entry
        // restores the color and leaves the frequency combo as it was.
        if (actionParameterInfoList.Count > 0)
        {
            this.SelectColor();
        }
        if (actionParameterInfoList.Count > 1)
        {
            this.SelectFrequency(actionParameterInfoList);
        }
    }

    private void SelectColor()
    {
        IActionParameterInfo actionParameterInfo = base.Action.ActionMethodInfo.ActionParameterInfo[0];
        if (actionParameterInfo != null && actionParameterInfo.Value != null)
        {
            // Reads back the int index written by OnColorSelectionChanged; a null value leaves the
            // combo unchanged.
            this.colorComboBox.SelectedIndex = (int)actionParameterInfo.Value;
        }
    }

    private void SelectFrequency(ActionParameterInfoList actionParameterInfoList)
    {
        IActionParameterInfo actionParameterInfo = actionParameterInfoList[1];
        if (actionParameterInfo != null && actionParameterInfo.Value != null)
        {
            this.frequencyComboBox.SelectedIndex = (int)actionParameterInfo.Value;
        }
    }

    private void PopulateLeds()
    {
        // Without the LED service, the LED list stays empty and the combo shows only its
        // unselected text.
        if (this.LedService == null)
        {
            return;
        }
        List<string> ledNames = this.LedService.LedNames;
        this.leds.Clear();
        foreach (string ledName in ledNames)
        {
            this.leds.Add(new ImageTextStructureInfo(ledName));
        }
    }

    private void PopulateColors()
    {
        this.colors.Clear();
        // Enum.GetValues yields members sorted by underlying value, and that order fixes the index
        // each color is saved under.
        foreach (LedColor ledColor in Enum.GetValues(typeof(LedColor)))
        {
            this.colors.Add(new ImageTextStructureInfo(ledColor.ToString()));
        }
    }

    private void PopulateFrequencies()
    {
        this.frequencies.Clear();
        // The same ordering rule fixes the saved frequency index.
        foreach (LedFrequency ledFrequency in Enum.GetValues(typeof(LedFrequency)))
        {
            this.frequencies.Add(new ImageTextStructureInfo(ledFrequency.ToString()));
        }
    }
}
