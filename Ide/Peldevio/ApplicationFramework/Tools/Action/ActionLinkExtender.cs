/*
 * Stores an action list per designer component and exposes it to the designer as extender
 * properties named "Action" and "ActionDescription". SetAction adds or replaces a component's
 * list, or removes it when given null. GetAction and GetActionDescription read from the same
 * dictionary. During code generation, each sited component with a list is turned into action code
 * under its name, and then the namespace import is added. Disposing clears the dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Text;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Design.CodeGeneration;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.CodeGeneration;

namespace Peldevio.ApplicationFramework.Tools.Action {
	/// <summary>
	/// By the ProvideProperty convention, the designer shows GetAction/SetAction and
	/// GetActionDescription as properties on every object that CanExtend accepts.
	/// </summary>
	[ProvideProperty("Action", typeof(IComponent))]
	[ProvideProperty("ActionDescription", typeof(IComponent))]
	internal sealed class ActionLinkExtender : IActionLinkExtender, ICodeGeneration, IExtenderProvider, IDisposable {
		public const string ActionDescription = "ActionDescription";

		/// <summary>
		/// Holds only non-null lists, because SetAction removes the entry instead of storing null.
		/// </summary>
		private readonly Dictionary<IComponent, ActionList> m_ActionLinks;

		public ActionLinkExtender() {
			m_ActionLinks = new Dictionary<IComponent, ActionList>();
		}

		[Category("PropertyCategory_Actions")]
		[DisplayName("Property_Actions")]
		[Description("Action connected to Action property")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ActionPropertyPageEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ActionList GetAction(IComponent component) {
			// A component with no entry reads as null, not as an empty list.
			if (!m_ActionLinks.ContainsKey(component)) {
				return null;
			}
			return m_ActionLinks[component];
		}

		public void SetAction(IComponent component, ActionList actions) {
			if (actions == null) {
				m_ActionLinks.Remove(component);
			} else {
				m_ActionLinks[component] = actions;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string GetActionDescription(IComponent component) {
			// Returns an empty string for a component with no entry, so the description is never
			// null.
			if (!m_ActionLinks.ContainsKey(component)) {
				return string.Empty;
			}
			return GetActionDescriptionForActionList(m_ActionLinks[component]);
		}

		/// <summary>
		/// Joins the names of actions that have method info, each ending in ";" and separated by a
		/// space; for actions A (with info), B (without) and C (with), the result is "A; C;".
		/// </summary>
		private string GetActionDescriptionForActionList(ActionList actionList) {
			StringBuilder stringBuilder = new StringBuilder();
			if (actionList != null) {
				foreach (IAction action in actionList) {
					if (action.ActionMethodInfo != null) {
						// The builder is still empty only before the first name is written, so no
						// space comes before it.
						if (!string.IsNullOrEmpty(stringBuilder.ToString())) {
							stringBuilder.Append(" ");
						}
						stringBuilder.Append(string.Format("{0};", action.Name));
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns false for every component.
		/// </summary>
		public bool ShouldSerializeAction(object component) {
			return false;
		}

		private Dictionary<IComponent, ActionList> Actions => m_ActionLinks;

		/// <summary>
		/// A control's own Name is used; any other component needs a non-null Site to supply its
		/// name.
		/// </summary>
		private string GetName(IComponent component) {
			if (component is Control) {
				return ((Control)component).Name;
			}
			return component.Site.Name;
		}

		private void Dispose(bool disposing) {
			if (disposing) {
				m_ActionLinks.Clear();
			}
		}

		/// <summary>
		/// Rejects the extender itself and any container control, and accepts any other object
		/// derived from Component.
		/// </summary>
		bool IExtenderProvider.CanExtend(object extendee) {
			if (extendee == this) {
				return false;
			}
			if (extendee is IContainerControl) {
				return false;
			}
			if (extendee is System.ComponentModel.Component) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// A null generator returns at once, without adding the import.
		/// </summary>
		void ICodeGeneration.AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider) {
			if (compileUnitGenerator == null) {
				return;
			}
			foreach (System.ComponentModel.Component component in m_ActionLinks.Keys) {
				// Unsited components are skipped, since GetName reads Site.Name for components
				// that are not controls.
				if (component.Site != null && m_ActionLinks.TryGetValue(component, out var value)) {
					CodeGenerationHelperFactory.Create(compileUnitGenerator).AddActions(GetName(component), component, value);
				}
			}
			// Added once after the loop, even when no component has actions.
			compileUnitGenerator.AddImports("Peldevio.ApplicationFramework.Tools.Action");
		}

		/// <summary>
		/// Returns the live dictionary, so callers work on the same entries that SetAction changes.
		/// </summary>
		Dictionary<IComponent, ActionList> IActionLinkExtender.Actions => Actions;

		void IActionLinkExtender.SetAction(IComponent component, ActionList action) {
			SetAction(component, action);
		}

		void IDisposable.Dispose() {
			Dispose(disposing: true);
		}
	}
}
