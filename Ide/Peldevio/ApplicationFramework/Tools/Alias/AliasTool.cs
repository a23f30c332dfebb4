/*
 * Registers the alias tool with the IDE as a MEF ITool export. During service registration it adds
 * an alias rebinder to the cross-reference rebinder service when that service is lazily created,
 * and it lazily registers the alias cross-reference service from a factory. Initialization then
 * sets the tool's display name from localized resources.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder;
using Peldevio.ApplicationFramework.Tools.Screen.Alias.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Alias
{
	/// <summary>
	/// エイリアスツールクラス
	/// </summary>
	/// <remarks>ツールの登録はこのクラスで行います。</remarks>
	[Export(typeof(ITool))]
	public class AliasTool : ToolBaseIde
	{
		#region Protected Methods

		/// <summary>
		/// サービスの登録を行います。
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();
			// The alias rebinder is added through a hook on the lazy service's creation, not by
			// creating the rebinder service here.
			InterceptLazyServiceCreated<ICrossReferenceRebinderService>(p => p.AddRebinder(new AliasCrossReferenceRebinder()));
			RegisterServiceLazy<IAliasCrossReferenceService>(AliasCrossReferenceServiceFactory.CreateAliasInstanceReferenceService);
		}

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		protected override void Init()
		{
			base.Init();
			// The name is assigned after the base initialization has run.
			Name = ApplicationFrameworkResources.MyResources.GetString(ApplicationFrameworkResources.ToolAlias);
		}

		#endregion
	}
}
