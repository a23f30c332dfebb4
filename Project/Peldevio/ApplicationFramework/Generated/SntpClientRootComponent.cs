using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Generated
{
	/// <summary>
	/// This class is auto generated, modifying this code will not have any effect.
	/// </summary>
	public class SntpClientRootComponent : Peldevio.ApplicationFramework.Tools.SNTP.SntpClientRootComponent
	{
		#region designer

		public SntpClientRootComponent()
		{
			InitializeComponent();
			ApplyLanguageInternal();
		}

		private void InitializeComponent()
		{
			InitializeObjectCreations();
			InitializeBeginInits();
			InitializeEndInits();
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
			var resourceManager = new Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageResourceManager(typeof(SntpClientRootComponent));
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void ApplyLanguage()
		{
			ApplyLanguageInternal();
			base.ApplyLanguage();
		}
		#endregion
	}
}
