using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.Application;
using Core.Engine.DI.PlatformFactory;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Threading;
using Peldevio.ApplicationFramework.Tools.AuditTrail;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Services;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;
using ProjectGlobals = Peldevio.ApplicationFramework.Generated.Globals;

namespace Tests.AuditTrail
{
    /// <summary>
    /// An operator's action written to the audit trail: the audit trail service the audit trail tool registers,
    /// over the "AuditTrail" storage the runtime's storage cache creates, with the project's AuditTrail component
    /// and a logged-in operator (the licence check stands before this point and is not passed here).
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AuditTrailServiceTests : IDisposable
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectGlobals).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => true;
        }

        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Audit " + Guid.NewGuid().ToString("N"));
        private readonly StorageCacheService storageCache;
        private readonly IToolManager toolManager;

        public AuditTrailServiceTests()
        {
            Directory.CreateDirectory(rootDirectory);
            toolManager = new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(AuditTrailToolCF))));
            toolManager.LoadTools();
            toolManager.Start();

            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());
            ServiceContainerCF.Instance.AddService(typeof(IStorageService), storageService);
            ServiceContainerCF.Instance.AddService(typeof(IStorageClientService), new ServiceDouble<IStorageClientService>().Service);
            // What the scope tool registers on a single core (the storage's write thread asks for it).
            ServiceContainerCF.Instance.AddService(typeof(IScopeService), new ScopeServiceCF());
            var settings = storageService.CreateProviderSettings("SQLite Database", TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;
            storageCache = new StorageCacheService(settings);
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
            ServiceContainerCF.Instance.AddService(typeof(IDateTimeEditService),
                new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", a => DateTime.Now).Service);
        }

        public void Dispose()
        {
            toolManager.Stop();
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private static bool Within(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }

            return condition();
        }

        [Fact]
        public void AnOperatorsActionIsWrittenToTheAuditTrailUnderTheOperatorsName()
        {
            IPasswordHashingService hashing = new PasswordHashingService(new PasswordHasherCF(), "project salt");
            ISecurityServiceCF security = new SecurityManagerToolCF(null, new LazyWrapper<IVisibilityUpdater>(() => new ServiceDouble<IVisibilityUpdater>().Service),
                null, new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => hashing));
            var manager = new SecurityManager(new LazyWrapper<ISimulationModeSuppressionNotifyService>(() => null));
            manager.Users.Add(new SecurityUser("operator1", hashing.HashPassword("s3cret")));
            security.SecurityManager = manager;
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), security);
            IAuditTrailService service = ServiceContainerCF.GetService<IAuditTrailService>();
            var auditTrail = new Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrail();
            Assert.True(security.LoginUser("operator1", "s3cret", false, false));

            auditTrail.Log("ObjButton1", "Click", "SetAnalog", "Tags.D0");

            // The login is written first (the security tool logs it as a security event), then the operator's action.
            IList<IAuditStorableItem> items = null;
            Assert.True(Within(() => (items = service.GetLogItems())?.Count == 2));
            Assert.Equal("operator1", items[0].UserName);
            Assert.Equal("Button1 Click 'SetAnalog' 'Tags.D0'", items[1].Message);
            Assert.Equal("operator1", items[1].UserName);
            Assert.True(File.Exists(Path.Combine(rootDirectory, "AuditTrail." + SQLiteDatabaseConstantsCF.FileExtension)));
        }
    }
}
