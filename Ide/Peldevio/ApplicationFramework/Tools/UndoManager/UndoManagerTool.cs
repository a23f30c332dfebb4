/*
 * Registers a single UndoManager as the IUndoManager service. After initialisation, each change of
 * active designer points that manager at the IUndoService the new designer host provides, or at no
 * service when no designer is active.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.UndoManager;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
	[Core.Api.DI.PeldevioToolAttribute]
	public class UndoManagerTool : ToolBaseIde
	{
		protected override void RegisterServices()
		{
			m_UndoManager = new UndoManager();
			RegisterService<IUndoManager>(m_UndoManager);
			base.RegisterServices();
		}

		protected override void Init()
		{
			base.Init();
			base.GetService<IDesignerEventService>().ActiveDesignerChanged += new ActiveDesignerEventHandler(OnActiveDesignerChanged);
		}

		protected void OnActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
		{
			IDesignerHost newDesigner = e.NewDesigner;
			SetActiveUndoService(newDesigner);
		}

		private void SetActiveUndoService(IDesignerHost designerHost)
		{
			if (designerHost == null)
			{
				m_UndoManager.ActiveUndoService = null;
			}
			else
			{
				// A host with no IUndoService, or one of another type, yields null here, so the
				// manager then has no active service and returns its defaults.
				IUndoService gettedService = designerHost.GetService(typeof(IUndoService)) as IUndoService;
				m_UndoManager.ActiveUndoService = gettedService;
			}
		}
		private UndoManager m_UndoManager;
	}
} // End of Namespace
