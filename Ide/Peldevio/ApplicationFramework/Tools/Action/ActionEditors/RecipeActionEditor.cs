/*
 * Lets the user pick a recipe, and for most recipe actions also one of its fields, with two combo
 * boxes stacked in one panel. Setting Action shows or hides the field combo box and refills both
 * lists. The recipe list holds the enabled recipes from the protectable-items service, and the
 * field list holds the selected recipe's FieldNames from the global reference service. Selections
 * are written back into the action's ActionMethodInfo: the recipe name becomes ObjectName and the
 * field becomes a single string parameter. Each list is rebuilt again when its drop-down opens,
 * with SuppressSelectionChangedEvent set while it refills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Core.Api.GlobalReference;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class RecipeActionEditor : ActionEditor
    {
        private System.Windows.Controls.StackPanel stackControl;
        private ImageTextComboBox recipeComboBox;
        private ImageTextComboBox resultComboBox;
        /// <summary>
        /// Item sources for the two combo boxes, assigned in InitializeComponent, so clearing or
        /// adding here changes the displayed lists.
        /// </summary>
        private BindingList<ImageTextStructureInfo> structureInfos;
        private BindingList<ImageTextStructureInfo> resultInfos;

        public RecipeActionEditor()
        {
            this.InitializeComponent();
        }

        protected override Core.Api.Actions.Interfaces.IAction Action
        {
            get
            {
                return base.Action;
            }
            set
            {
                // The base value is stored first because ShowConfigureControl and UpdateControls
                // both read this.Action.
                base.Action = value;
                ShowConfigureControl();
                this.UpdateControls();
            }
        }

        public override object Control
        {
            get
            {
                return this.stackControl;
            }
        }

        protected override int Height
        {
            get
            {
                // Write and read recipe actions show only the recipe combo box, so they get half
                // the height of the two-box layout.
                if ((this.Action.Name == "WriteRecipeAction") || (this.Action.Name == "ReadRecipeAction"))
                { return 55; }
                return 110;
            }
        }

        private void InitializeComponent()
        {
            this.structureInfos = new BindingList<ImageTextStructureInfo>();

            this.recipeComboBox = new ImageTextComboBox
            {
                UnselectedText = TextsIde.RecipeActionEditor_SelectRecipeStructure,
                ItemStyle = ItemStyles.NameOnly
            };
            this.recipeComboBox.ItemsSource = this.structureInfos;
            this.recipeComboBox.DropDownOpened += this.StructureComboBox_DropDownOpened;

            this.resultInfos = new BindingList<ImageTextStructureInfo>();
            this.resultComboBox = new ImageTextComboBox
            {
                UnselectedText = TextsIde.RecipeActionEditor_SelectRecipeData,
                ItemStyle = ItemStyles.NameOnly
            };
            this.resultComboBox.ItemsSource = this.resultInfos;
            this.resultComboBox.DropDownOpened += this.ResultComboBox_DropDownOpened;

            this.stackControl = new System.Windows.Controls.StackPanel();
            this.stackControl.Children.Add(this.recipeComboBox);
            this.stackControl.Children.Add(this.resultComboBox);

            this.recipeComboBox.SelectionChanged += this.RecipeList_SelectionChanged;
            this.resultComboBox.SelectionChanged += this.RecipeData_SelectionChanged;
        }

        private void ShowConfigureControl()
        {
            if ((this.Action.Name == "WriteRecipeAction") || (this.Action.Name == "ReadRecipeAction"))
            {
                // Hidden keeps the field combo box in the panel, and the return keeps it from
                // being made visible again below.
                this.resultComboBox.Visibility = Visibility.Hidden;
                return;
            }

            this.resultComboBox.Visibility = Visibility.Visible;
        }
        private void UpdateControls()
        {
            this.UpdateRecipeList();
            // This runs second because it builds the field list from the recipe selection that
            // UpdateRecipeList has just restored.
            this.UpdateRecipeData();
        }

        private void UpdateRecipeList()
        {
            recipeComboBox.SuppressSelectionChangedEvent = true;

            this.structureInfos.Clear();
            IProtectableItemsReferenceServiceIde protectableItemsReferenceService = ServiceContainerCF.GetService<IProtectableItemsReferenceServiceIde>();
            if (protectableItemsReferenceService != null)
            {
                IList<IRecipe> recipes = protectableItemsReferenceService.GetEnabledObjects<IRecipe>(false);

                for (int i = 0; i < recipes.Count; i++)
                {
                    ImageTextStructureInfo structInfo = new ImageTextStructureInfo(recipes[i].Name);
                    this.structureInfos.Add(structInfo);
                }
            }
            // The action's stored recipe name is selected again after the refill; if it is no
            // longer among the enabled recipes, the selection becomes -1.
            this.UpdateSelectedRecipeName(this.Action.ActionMethodInfo.ObjectName);

            recipeComboBox.SuppressSelectionChangedEvent = false;
        }

        private void UpdateRecipeData()
        {
            ImageTextStructureInfo imageTextStructureInfo = null;

            resultComboBox.SuppressSelectionChangedEvent = true;

            imageTextStructureInfo = recipeComboBox.SelectedItem as ImageTextStructureInfo;
            if (imageTextStructureInfo == null)
            {
                // With no recipe selected, the field list is left as it was.
                return;
            }

            this.resultInfos.Clear();

            IGlobalReferenceService globalReferenceService = ServiceContainerCF.Instance.GetService(typeof(IGlobalReferenceService)) as IGlobalReferenceService;
            if (globalReferenceService != null)
            {
                Recipe.Recipe recipe = globalReferenceService.GetObject<Peldevio.ApplicationFramework.Tools.Recipe.Recipe>(imageTextStructureInfo.Name) as Peldevio.ApplicationFramework.Tools.Recipe.Recipe;
                if (recipe == null)
                {
                    return;
                }

                // The first entry is a prompt rather than a field; choosing it clears the
                // parameter in RecipeData_SelectionChanged.
                ImageTextStructureInfo structInfo = new ImageTextStructureInfo(Peldevio.ApplicationFramework.Resources.ActionsDesignerStrings.RecipeActionEditor_SelectFieldName);
                this.resultInfos.Add(structInfo);
                foreach (string fieldName in recipe.FieldNames)
                {
                    structInfo = new ImageTextStructureInfo(fieldName);
                    this.resultInfos.Add(structInfo);
                }
            }

            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count > 0)
            {
                // The first parameter's value is treated as the field name. If it matches no
                // entry, the current selection is kept.
                this.UpdateSelectedRecipeData((string)this.Action.ActionMethodInfo.ActionParameterInfo[0].Value);
            }
            else
            {
                // With no stored parameter, no field is selected, so the placeholder text is
                // shown.
                resultComboBox.SelectedIndex = -1;
            }

            resultComboBox.SuppressSelectionChangedEvent = false;
        }

        /// <summary>
        /// Linear search by name, for example items A, B, C and name "B" gives index 1; with no
        /// match the selection is cleared.
        /// </summary>
        private void UpdateSelectedRecipeName(string name)
        {
            int i = 0;
            foreach (ImageTextStructureInfo structInfo in this.recipeComboBox.Items)
            {
                if (structInfo.Name == name)
                {
                    this.recipeComboBox.SelectedIndex = i;
                    return;
                }
                i++;
            }
            this.recipeComboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Same search as UpdateSelectedRecipeName, except that a missing name leaves SelectedIndex
        /// untouched.
        /// </summary>
        private void UpdateSelectedRecipeData(string name)
        {
            int i = 0;
            foreach (ImageTextStructureInfo structInfo in this.resultComboBox.Items)
            {
                if (structInfo.Name == name)
                {
                    this.resultComboBox.SelectedIndex = i;
                    return;
                }
                i++;
            }
        }

        private void StructureComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Refreshed on every open, so recipes enabled or disabled since the last refill are
            // shown.
            this.UpdateRecipeList();
        }

        private void RecipeList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ImageTextStructureInfo selectedStructInfo = this.recipeComboBox.SelectedValue as ImageTextStructureInfo;

            if (selectedStructInfo == null)
            {
                return;
            }

            // Only a real change of recipe continues; re-selecting the same name keeps the chosen
            // field.
            if (this.Action.ActionMethodInfo.ObjectName == null || !this.Action.ActionMethodInfo.ObjectName.Equals(selectedStructInfo.Name))
            {
                this.Action.ActionMethodInfo.ObjectName = selectedStructInfo.Name;
                // The old field parameter belonged to the previous recipe, so the list is reset
                // before the fields are reloaded.
                this.Action.ActionMethodInfo.ActionParameterInfo = new ActionParameterInfoList();

                UpdateRecipeData();
            }
        }

        private void RecipeData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ImageTextStructureInfo selectedStructInfo = this.resultComboBox.SelectedValue as ImageTextStructureInfo;

            if (selectedStructInfo == null)
            {
                return;
            }

            // The prompt entry stands for "no field": the parameters are emptied and the box is
            // deselected.
            if (selectedStructInfo.Name == ActionsDesignerStrings.RecipeActionEditor_SelectFieldName)
            {
                this.Action.ActionMethodInfo.ActionParameterInfo = new ActionParameterInfoList();
                this.resultComboBox.SelectedIndex = -1;
                return;
            }
            IActionParameterInfo parameterInfo = new ActionParameterInfo();
            parameterInfo.ParameterName = "FieldName";
            parameterInfo.ParameterType = typeof(string);
            // A fresh list each time, so the action holds exactly one parameter, named "FieldName"
            // and of type string.
            this.Action.ActionMethodInfo.ActionParameterInfo = new ActionParameterInfoList();
            this.Action.ActionMethodInfo.AddActionParameter(parameterInfo);
            parameterInfo.Value = selectedStructInfo.Name;
        }

        private void ResultComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // The field list is rebuilt from the recipe currently selected each time the drop-down
            // opens.
            this.UpdateRecipeData();
        }
    }
}
