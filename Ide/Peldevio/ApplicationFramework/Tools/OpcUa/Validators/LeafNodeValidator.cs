namespace Peldevio.ApplicationFramework.Tools.OpcUa.Validators
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;

	/// <summary>
	/// Validator to validate leaf node from OpcUa node.
	/// </summary>
	/// <seealso cref="IOpcUaValidator" />
	public class LeafNodeValidator : IOpcUaValidator, IValidator<IOpcUaNode>
	{
		#region Private Fields

		private readonly IList<NodeMessage> problematicNodeList = new List<NodeMessage>();
		private readonly IList<NodeMessage> undesirableNodeList = new List<NodeMessage>();

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the resolve validation action.
		/// </summary>
		/// <value>
		/// The resolve validation action.
		/// </value>
		public ResolveValidationAction ResolveValidationAction { get; set; }

		/// <summary>
		/// Gets the validation severity.
		/// </summary>
		/// <value>
		/// The validations severity.
		/// </value>
		public ValidationSeverity ValidationSeverity { get; private set; }

		/// <summary>
		/// Gets the validation message.
		/// </summary>
		/// <value>The validation message.</value>
		public string ValidationMessage
		{
			get
			{
				StringBuilder validationMessage = new StringBuilder();

				if (problematicNodeList.Any())
				{
					validationMessage.AppendLine(TextsIde.LeafNodeIsNotPrimitive);
					// Sorting by name before removing duplicates by Id decides which entry
					// survives when one Id appears twice, and keeps the listing alphabetical.
					validationMessage.AppendLine(problematicNodeList.OrderBy(n => n.Name).Distinct((n1, n2) => n2.Id == n1.Id, n => n.Id.GetHashCode()).ToText());
				}

				// Each list adds its own heading, so an empty result yields an empty message.
				if (undesirableNodeList.Any())
				{
					validationMessage.AppendLine(TextsIde.PrimitiveNodeWithPropertiesRemoved);
					validationMessage.AppendLine(undesirableNodeList.OrderBy(n => n.Name).Distinct((n1, n2) => n2.Id == n1.Id, n => n.Id.GetHashCode()).ToText());
				}

				return validationMessage.ToString();
			}
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Validates the specified value.
		/// </summary>
		/// <param name="node">The value.</param>
		/// <returns>
		/// true if success, false otherwise.
		/// </returns>
		protected virtual bool Validate(IOpcUaNode node)
		{
			// Both lists are cleared on every call, so the message only ever describes the most
			// recent node passed to Validate.
			this.ClearNodesInformation();

			ValidationSeverity = ValidationSeverity.Success;
			this.ResolveValidationAction = ResolveValidationAction.None;

			// A non-primitive leaf at the root cancels the import at once and its subtree is not
			// walked; only this case sets Cancel as the resolve action.
			if (OpcUaNodeUtility.IsNonPrimitiveTypeLeafNode(node))
			{
				ValidationSeverity = ValidationSeverity.Error;
				this.ResolveValidationAction = ResolveValidationAction.Cancel;
				this.problematicNodeList.Add(new NodeMessage(node.Name, node.NodeInfo.Identifier.ToString()));
			}
			else if (!this.ValidateOpcUaLeafNode(node))
			{
				// While validating we need to get full list of problematic nodes, so the whole sub tree is walked.
				ValidationSeverity = ValidationSeverity.Error;
			}

			return this.ValidationSeverity.Equals(ValidationSeverity.Success);
		}

		/// <summary>
		/// Validates the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>true if success, false otherwise.</returns>
		bool IValidator<IOpcUaNode>.Validate(IOpcUaNode node)
		{
			return this.Validate(node);
		}

		/// <summary>
		/// Clears the node information.
		/// </summary>
		private void ClearNodesInformation()
		{
			this.problematicNodeList.Clear();
			this.undesirableNodeList.Clear();
		}

		/// <summary>
		/// Collects the leaf nodes which are not primitive and the primitive nodes which are not leaves in the sub tree.
		/// </summary>
		/// <param name="opcUaNode">The OPC ua node.</param>
		/// <returns>True if no such node is present in the sub tree otherwise false.</returns>
		private bool ValidateOpcUaLeafNode(IOpcUaNode opcUaNode)
		{
			bool isValid = true;

			// The two checks are independent, so one node can be added to both lists.
			if (OpcUaNodeUtility.IsNonPrimitiveTypeLeafNode(opcUaNode))
			{
				this.problematicNodeList.Add(new NodeMessage(opcUaNode.Name, opcUaNode.NodeInfo.Identifier.ToString()));
				isValid = false;
			}

			if (OpcUaNodeUtility.IsPrimitiveNonLeafNode(opcUaNode))
			{
				this.undesirableNodeList.Add(new NodeMessage(opcUaNode.Name, opcUaNode.NodeInfo.Identifier.ToString()));
				isValid = false;
			}

			// Children are always visited, even after a failure, so the message lists every
			// offending node in the subtree rather than the first one.
			foreach (IOpcUaNode child in opcUaNode.Children)
			{
				// Collection of complete information from this node is must for error message listing.
				var isChildValid = this.ValidateOpcUaLeafNode(child);
				// Using &= instead of && keeps the recursive call from being skipped once isValid
				// turns false.
				isValid &= isChildValid;
			}

			return isValid;
		}

		#endregion

		/// <summary>
		/// Node message class.
		/// </summary>
		private class NodeMessage
		{
			private readonly string name;
			private readonly string id;

			/// <summary>
			/// Constructor for node message class.
			/// </summary>
			/// <param name="name">Name of node.</param>
			/// <param name="id">Id of node.</param>
			public NodeMessage(string name, string id)
			{
				this.name = name;
				this.id = id;
			}

			#region Public Properties

			/// <summary>
			/// Gets Name of node.
			/// </summary>
			public string Name => this.name;

			/// <summary>
			/// Gets Id of node.
			/// </summary>
			public string Id => this.id;

			#endregion

			#region Public Members
			/// <summary>
			/// Returns a <see cref="System.String"/> that represents this instance.
			/// </summary>
			/// <returns>
			/// A <see cref="System.String"/> that represents this instance.
			/// </returns>
			public override string ToString()
			{
				// The Id string fills the position slot of the text, so the message shows the node
				// identifier there.
				return "{0} in {1}rd position".CurrentCultureFormat(this.Name, this.Id);
			}

			#endregion
		}
	}
}
