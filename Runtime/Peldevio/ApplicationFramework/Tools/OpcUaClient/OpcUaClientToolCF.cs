/*
 * Builds an OPC UA DA client service when the tool is constructed, choosing its certificate
 * handling by development mode. In development mode it uses a session certificate trust and a
 * dialog-backed strategy; otherwise it uses a null trust and a strategy that gets a lazily
 * resolved message box service. RegisterServices exposes the service. Stop runs base shutdown,
 * cleans up rejected certificates in development mode, and then stops the service.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
	using Core.Api.Lifecycle;
	using Core.Api.Service;
	using Core.Api.Utilities;

	using Peldevio.ApplicationFramework.Common.Runtime;
	using Peldevio.ApplicationFramework.Common.Tools;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling;

	public class OpcUaClientToolCF : ToolBase, IStoppable
	{
		private IOpcUaDaClientService opcUaDaClientService;
		private DevModeCertificateStrategy devModeCertificateStrategy;

		public OpcUaClientToolCF()
		{
			this.Name = this.GetType().Name;

			// The trust is created first because the strategy and the service receive the same
			// instance.
			ISessionCertificateTrust sessionCertificateTrust = CreateSessionCertificateTrust();
			ICertificateStrategy certificateStrategy = this.CreateStrategy(sessionCertificateTrust);

			this.opcUaDaClientService = new OpcUaDaClientServiceCF(certificateStrategy, sessionCertificateTrust);
		}

		private static ISessionCertificateTrust CreateSessionCertificateTrust()
		{
			if (!GlobalsBase.IsInDevelopmentMode)
			{
				return new NullSessionCertificateTrust();
			}
			else
			{
				return new SessionCertificateTrust();
			}
		}

		private ICertificateStrategy CreateStrategy(ISessionCertificateTrust sessionCertificateTrust)
		{
			ILazy<IScreenManager> screenManager =
				ServiceContainerCF.GetServiceLazy<IScreenManager>();

			if (GlobalsBase.IsInDevelopmentMode)
			{
				ICertificateTrustDialog certificateTrustDialog =
					new DevModeCertificateTrustDialog();

				// Stored in a field so Stop can clean up rejected certificates. Outside
				// development mode it stays null, so Stop guards the call with the same flag.
				this.devModeCertificateStrategy =
					new DevModeCertificateStrategy(
						certificateTrustDialog,
						sessionCertificateTrust,
						screenManager);

				return this.devModeCertificateStrategy;
			}

			return new CertificateStrategy(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(), screenManager);
		}

		protected override void RegisterServices()
		{
			this.RegisterService<IOpcUaDaClientService>(this.opcUaDaClientService);

			base.RegisterServices();
		}

		protected override void Stop()
		{
			base.Stop();

			if (GlobalsBase.IsInDevelopmentMode)
			{
				this.devModeCertificateStrategy.CleanUpRejectedCertificates();
			}

			// The cast yields null when the service does not implement IStoppable, and the stop
			// call is then skipped.
			IStoppable toolStoppable = this.opcUaDaClientService as IStoppable;
			if (toolStoppable != null)
			{
				toolStoppable.Stop();
			}
		}

		/// <summary>
		/// Initiates the graceful shutdown of this service.
		/// </summary>
		void IStoppable.Stop()
		{
			this.Stop();
		}
	}
}
