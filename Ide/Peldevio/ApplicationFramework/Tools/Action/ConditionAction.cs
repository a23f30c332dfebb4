/*
 * An action group that carries a condition made of an operator, a value text and a special
 * "always" state. It inherits the child list and cloning of MultiAction, adds the two condition
 * fields to clones, and renders the condition as short display text through ToString.
 */
namespace Peldevio.ApplicationFramework.Tools.Action
{
	using System;
	using System.CodeDom;
	using Core.Component.Api.ComponentModel;

    using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;

	[Serializable]
	public class ConditionAction : MultiAction, IConditionAction
	{
		private const string ConditionActionName = "Condition Action";

		#region Constructor
		public ConditionAction()
		{
			this.Name = "Condition Action";
		}
		#endregion
		
		#region IConditionAction Implementation

		public string ConditionValue
		{
			get; set;
		}
		
		public CodeBinaryOperatorType ConditionOperator
		{
			get; set;
		}

		/// <summary>
		/// Always has no field of its own and is encoded in ConditionOperator as Modulus. Setting
		/// it true stores Modulus, and setting it false stores Add, which ConditionOperatorString
		/// maps to an empty string.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		protected virtual bool Always
		{
			get
			{
				return this.ConditionOperator == CodeBinaryOperatorType.Modulus;
			}

			set
			{
				if (value)
				{
					this.ConditionOperator = CodeBinaryOperatorType.Modulus;
				}
				else
				{
					this.ConditionOperator = CodeBinaryOperatorType.Add;
				}
			}
		}
		#endregion

		public override IActionMethodInfo ActionMethodInfo
		{
			// The getter never returns null: a null backing field, including one assigned through
			// the setter, is replaced with a new ActionMethodInfo on the next read.
			get
			{
				if (m_ActionMethodInfo == null)
				{
					m_ActionMethodInfo = new ActionMethodInfo();
				}

				return m_ActionMethodInfo;
			}
			set
			{
				m_ActionMethodInfo = value;
			}
		}
		/// <summary>
		/// For example, GreaterThan with value "5" gives "&gt; 5", while an always condition gives
		/// only the localized always text and ignores the value.
		/// </summary>
		public override string ToString()
		{
			if (this.Always)
			{
				return this.ConditionOperatorString;
			}

			return this.ConditionOperatorString + " " + this.ConditionValue;
		}

		#region Private methods

		private string ConditionOperatorString
		{
			get
			{
				switch (this.ConditionOperator)
				{
					case CodeBinaryOperatorType.Modulus:
						return Texts.ConditionAction_Always;
					case CodeBinaryOperatorType.GreaterThanOrEqual:
						return "≥";
					case CodeBinaryOperatorType.GreaterThan:
						return ">";
					case CodeBinaryOperatorType.IdentityEquality:
						return "===";
					case CodeBinaryOperatorType.IdentityInequality:
						return "!==";
					case CodeBinaryOperatorType.LessThanOrEqual:
						return "≤";
					case CodeBinaryOperatorType.LessThan:
						return "<";
					// Operators not listed, including Add and ValueEquality, give an empty string,
					// so ToString then returns a leading space followed by the value.
					default:
						return string.Empty;
				}
			}
		}
		#endregion

		protected override object Clone()
		{
			// base.Clone<ConditionAction> runs MultiAction's copying of the child actions, and the
			// two condition fields are then copied here explicitly.
			var clone = base.Clone<ConditionAction>();
			clone.ConditionOperator = this.ConditionOperator;
			clone.ConditionValue = this.ConditionValue;

			return clone;
		}

		#region IConditionActionProperties implementation
		string IConditionAction.ConditionValue
		{
			get
			{
				return this.ConditionValue;
			}
			set
			{
				this.ConditionValue = value;
			}
		}
		CodeBinaryOperatorType IConditionAction.ConditionOperator
		{
			get
			{
				return this.ConditionOperator;
			}
			set
			{
				this.ConditionOperator = value;
			}
		}
		/// <summary>
		/// The explicit implementation exposes the protected Always property through
		/// IConditionAction, which is how Flatten reads it.
		/// </summary>
		bool IConditionAction.Always
		{
			get
			{
				return Always;
			}
			set
			{
				Always = value;
			}
		}
		#endregion
	}
}
