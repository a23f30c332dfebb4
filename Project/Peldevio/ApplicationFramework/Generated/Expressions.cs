/*
 * Sets up an expression manager that declares no items of its own. The constructor connects the
 * inherited data bindings and then runs the language step. Each override here does its local part
 * and then defers to ExpressionManager.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Generated;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Storage;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Expressions;

namespace Peldevio.ApplicationFramework.Generated
{
	/// <summary>
	/// This class is auto generated, modifying this code will not have any effect.
	/// </summary>
	public class Expressions : Peldevio.ApplicationFramework.Tools.Expressions.ExpressionManager
	{
		#region designer

		/// <summary>
		/// Bindings are connected inside InitializeComponent, and only after that does the local
		/// language step run.
		/// </summary>
		public Expressions()
		{
			InitializeComponent();
			ApplyLanguageInternal();
		}

		private void InitializeComponent()
		{
			ConnectDataBindings();
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override void ConnectDataBindings()
		{
			base.ConnectDataBindings();
		}

		private void InitializeObjectCreations()
		{
		}

		private void InitializeBeginInits()
		{
		}

		private void InitializeEndInits()
		{
		}

		#endregion

		#region Applylanguage
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		private void ApplyLanguageInternal()
		{
			// The resource manager is created for the Expressions type and goes out of scope when
			// the method returns.
			var resourceManager = new Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageResourceManager(typeof(Expressions));
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void ApplyLanguage()
		{
			// The local step runs before the base one, in the same order the constructor uses
			// after binding.
			ApplyLanguageInternal();
			base.ApplyLanguage();
		}
		#endregion
	}
}
