/*
 * Runs an OPC UA server at runtime by driving a native item host, which the Adapter property picks
 * according to the platform. Init waits until the network service reports an operational IP
 * address. It then rewrites the XML configuration file, subscribes the host to that file and
 * publishes the exposed user tags through HandleCreatedServer; Run then starts the host and Stop
 * tears it down. Value changes flow from an OpcUaTagSubscriptionCache through OnDataChange into a
 * pinned native batch write. The host's read, write and subscription calls come back through the
 * explicit interface members into that same cache. One WinForms timer sequences restarts after
 * network changes, while m_isStarted, m_isStopping, m_hasStarted and m_waitingOnIpAddress carry
 * the shared state between those steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;

using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;

using log4net;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    /// <summary>
    /// Registers the component as a single, hidden, deletable designer item that is not loaded on
    /// startup but is instantiated at runtime, with its own root designer and a settings property
    /// page.
    /// </summary>
    [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(OpcUaServerRootComponent), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false, AlwaysHidden = true)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.OpcUaServer.OpcUaServerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Functions")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.OpcUaServer.PropertyPages.OpcUaServerSettingsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", IsFirstPage = true, Title = "OpcUaServerSettingsPropertyPageTitle")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "OpcUaServerRootComponent")]
    [OpcUaLicensed]
    public class OpcUaServerRootComponent : DesignerItemBase, IOpcUaServerRootComponent, IStartup, IStoppable
    {
        #region Enums

        [Flags]
        private enum ServerFlags
        {
            None = 0,
            Option1 = 1,
            Option2 = 2,
            Option3 = 4,
            Option4 = 8
        }

        #endregion

        #region Constants

        /// <summary>
        /// Delay in milliseconds between SoftStop and the SoftRestart tick that reconnects the
        /// host.
        /// </summary>
        private const int SoftRestartInterval = 3000;
        /// <summary>
        /// Delay in milliseconds before NetworkChangeRestart calls StartIfPossible, used after
        /// first setup and after a soft restart.
        /// </summary>
        private const int IpAddressChangedInterval = 1000;

        #endregion

        #region Private Members

        private static readonly ILog Log = LogManager.GetLogger(typeof(OpcUaServerRootComponent));
        /// <summary>
        /// Null in design mode, because the constructor returns before creating it.
        /// </summary>
        private readonly NativeValueHelper m_nativeHelper;
        private readonly ILazy<INetworkService> m_lazyNetworkService;
        /// <summary>
        /// Created on first access of Adapter. HandleCreatedServer and ConfigureValueChangeHandler
        /// read this field directly, so they rely on Adapter having been read earlier on the same
        /// path, which Subscribe and Connect do.
        /// </summary>
        private IOpcUaItemHost m_comLayer;
        private int m_port;
        private bool m_allowAnonymousLogin;
        /// <summary>
        /// Holds the result of Adapter.Stop in StartIfPossible. When true, Stop and SoftStop detach
        /// OnDataChange from the cache before shutting the host down.
        /// </summary>
        private bool m_isStarted;
        private bool m_publishTagNameAsNodeId;
        private OpcUaServerTagExposureOption m_exposureOption;
        private OpcUaServerTagExposureDefaultValue m_exposureDefaultValue;
        /// <summary>
        /// Cache for IPAddresses; RestartOperationalIpAddresses clears it on each network change so
        /// the next read queries the network service again.
        /// </summary>
        private string[] m_ipAddresses;
        /// <summary>
        /// Stays null until HandleCreatedServer runs, and the Read, Write and subscription
        /// forwarders dereference it without a check.
        /// </summary>
        private OpcUaTagSubscriptionCache m_valueChangeHandler;
        /// <summary>
        /// One timer is reused for every delayed action. Each action attaches its Tick handler when
        /// scheduled and detaches it on its first tick, so it runs once.
        /// </summary>
        private Timer m_restartTimer;
        /// <summary>
        /// Blocks further soft stops from the moment SoftStopAndRestart begins one until
        /// StartIfPossible clears it at the end of the restart chain.
        /// </summary>
        private bool m_isStopping;
        /// <summary>
        /// Set by Init when no IP address exists yet. It makes StartIfPossible do nothing until the
        /// first network change performs the delayed setup.
        /// </summary>
        private bool m_waitingOnIpAddress;
        /// <summary>
        /// True from construction until StartIfPossible runs. While it is true, SoftStopAndRestart
        /// ignores network changes, so events during startup cannot trigger a restart.
        /// </summary>
        private bool m_hasStarted;
        private readonly IEncryptionService m_encryptionService;
        private string m_userName;
        private string m_password;
        private string m_passwordStrength;
        private string m_configFilename;

        #endregion

        #region Constructor, Public Properties

        /// <summary>
        /// The encryption service is resolved even in design mode because the credential properties
        /// need it there. The early return leaves the native helper, network service and timer
        /// null, so runtime members such as IPAddresses and the restart logic cannot be used in the
        /// designer.
        /// </summary>
        public OpcUaServerRootComponent()
        {
            m_encryptionService = ServiceContainerCF.GetService<IEncryptionService>();
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            m_nativeHelper = new NativeValueHelper();

            m_lazyNetworkService = ServiceContainerCF.GetServiceLazy<INetworkService>();
            // Subscribes to network changes for the component's lifetime; Stop removes the
            // handler.
            m_lazyNetworkService.Value.OnNetworkChange += IpAddressesChanged;

            m_restartTimer = new Timer();
            m_hasStarted = true;
        }

        public virtual int Port
        {
            get => m_port;
            set
            {
                // Raises the change notification only when the value actually differs; the other
                // notifying setters follow the same pattern.
                if (m_port == value)
                {
                    return;
                }

                m_port = value;

                FirePropertyChanged(nameof(Port));
            }
        }

        public virtual bool AllowAnonymousLogin
        {
            get => m_allowAnonymousLogin;
            set
            {
                if (m_allowAnonymousLogin == value)
                {
                    return;
                }

                m_allowAnonymousLogin = value;
                FirePropertyChanged(nameof(AllowAnonymousLogin));
            }
        }

        /// <summary>
        /// Holds the converted form written by EncryptedUserName, not the readable name. Setting it
        /// directly raises no change notification.
        /// </summary>
        public string UserName
        {
            get => m_userName;
            set => m_userName = value;
        }

        /// <summary>
        /// Hidden from designer serialization, so the persisted value is the stored UserName. The
        /// getter applies the encryption service's inverse call with the UserName IV constant. The
        /// setter converts the incoming value first and compares the converted result, so assigning
        /// the same name again raises no notification.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string EncryptedUserName
        {
            get => m_encryptionService.Deobfuscate(UserName, EncryptionIvConstants.UserName);
            set
            {
                var newUserName = m_encryptionService.Obfuscate(value, EncryptionIvConstants.UserName);
                if (newUserName == UserName)
                {
                    return;
                }

                UserName = newUserName;
                FirePropertyChanged(nameof(EncryptedUserName));
            }
        }

        /// <summary>
        /// Holds the salted hash produced by HashPassword, never plaintext as far as this class
        /// writes it.
        /// </summary>
        public string Password
        {
            get => m_password;
            set => m_password = value;
        }

        /// <summary>
        /// The getter returns the stored hash, not a password. The setter hashes the value with
        /// SaltedHash, and ValidateUserAndPassword later checks login attempts against that hash.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string HashPassword
        {
            get => Password;
            set
            {
                string newPassword = m_encryptionService.SaltedHash(value);
                if (newPassword == Password)
                {
                    return;
                }

                Password = newPassword;
                FirePropertyChanged(nameof(HashPassword));
            }
        }

        public string PasswordStrength
        {
            get => m_passwordStrength;
            set => m_passwordStrength = value;
        }

        /// <summary>
        /// Same pattern as EncryptedUserName, using the PasswordStrength IV constant over the
        /// stored PasswordStrength field.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string EncryptedPasswordStrength
        {
            get => m_encryptionService.Deobfuscate(PasswordStrength, EncryptionIvConstants.PasswordStrength);
            set
            {
                var newPasswordStrength = m_encryptionService.Obfuscate(value, EncryptionIvConstants.PasswordStrength);
                if (PasswordStrength == newPasswordStrength)
                {
                    return;
                }

                PasswordStrength = newPasswordStrength;
                FirePropertyChanged(nameof(EncryptedPasswordStrength));
            }
        }

        /// <summary>
        /// If true, will publish the Tag name as the node id
        /// If false, will publish the Tag id as the node id
        /// </summary>
        public bool PublishTagNameAsNodeId
        {
            get => m_publishTagNameAsNodeId;
            set
            {
                if (m_publishTagNameAsNodeId == value)
                {
                    return;
                }

                m_publishTagNameAsNodeId = value;
                FirePropertyChanged(nameof(PublishTagNameAsNodeId));
            }
        }

        public OpcUaServerTagExposureOption ExposureOption
        {
            get => m_exposureOption;
            set
            {
                if (m_exposureOption == value)
                {
                    return;
                }

                m_exposureOption = value;
                FirePropertyChanged(nameof(ExposureOption));
            }
        }

        public OpcUaServerTagExposureDefaultValue ExposureDefaultValue
        {
            get => m_exposureDefaultValue;
            set
            {
                if (m_exposureDefaultValue == value)
                {
                    return;
                }

                m_exposureDefaultValue = value;
                FirePropertyChanged(nameof(ExposureDefaultValue));
            }
        }

        /// <summary>
        /// File name only. It is combined with the startup path, CommonApplicationData and the
        /// build source path, and a null value would make Path.Combine throw ArgumentNullException.
        /// </summary>
        public string ConfigFilename
        {
            get => m_configFilename;
            set => m_configFilename = value;
        }

        /// <summary>
        /// Returns the ip adresses for the current machine
        /// </summary>
        protected virtual string[] IPAddresses
        {
            // An empty result is cached as well. Until a network change clears m_ipAddresses,
            // every read returns the same empty array, which is what keeps Init in the waiting
            // state.
            get
            {
                if (m_ipAddresses == null)
                {
                    m_ipAddresses = m_lazyNetworkService.Value.GetCurrentOperationalIpAddresses()
                                                        .ToArray();
                }

                return m_ipAddresses;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets Brand service
        /// </summary>
        private IBrandService m_brandService
        {
            // Resolves the service again on every access; nothing is cached.
            get { return ServiceContainerCF.GetService<IBrandService>(); }
        }

        private IOpcUaItemHost Adapter
        {
            // Chosen once: ArchiveBridge on Windows CE or in an Arm64 process, otherwise
            // ArticleBridge. The back-reference lets the host call the IOpcUaServerRootComponent
            // members below.
            get
            {
                if (m_comLayer == null)
                {
                    var bridge = new NativeBridge();
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        m_comLayer = bridge.ArchiveBridge;
                    }
                    else
                    {
                        if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                        {
                            m_comLayer = bridge.ArchiveBridge;
                        }
                        else
                        {
                            m_comLayer = bridge.ArticleBridge;
                        }
                    }

                    m_comLayer.OpcUaServerRoot = this;
                }

                return m_comLayer;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// When started, detaches value updates and calls Browse on the host. In every case it then
        /// schedules SoftRestart after SoftRestartInterval, so a later tick always reconnects.
        /// </summary>
        protected virtual void SoftStop()
        {
            if (m_isStarted)
            {
                m_valueChangeHandler.ValuesChanged -= OnDataChange;
                Adapter.Browse("KepDCComServer");
                m_isStarted = false;
            }
            CreateTimerAndStartAction(SoftRestartInterval, SoftRestart);
        }

        /// <summary>
        /// Example: at startup with no operational address, Any() is false, so nothing is set up
        /// and m_hasStarted drops to false. The first network change then takes the waiting branch
        /// of RestartOperationalIpAddresses.
        /// </summary>
        protected virtual void Init()
        {
            if (IPAddresses.Any())
            {
                PerformOperationalIpAddressesSetUp();
            }
            else
            {
                m_waitingOnIpAddress = true;
                m_hasStarted = false;
            }
        }

        /// <summary>
        /// This method is called when the application is running, but the underlying comserver has stopped.
        /// It restarts the comserver.
        /// </summary>
        protected virtual void SoftInit()
        {
            // Rewrites the configuration file before Connect so the host reads the current
            // settings. Tags are republished only when Connect returns true.
            GetConfigurationPath();
            if (Adapter.Connect())
            {
                HandleCreatedServer();
            }
        }

        protected virtual void Run()
        {
            StartIfPossible();
        }

        /// <summary>
        /// Detaches value updates and unsubscribes the host first, then removes the network handler
        /// so no further restarts are queued, and finally disposes the timer and sets it to null.
        /// </summary>
        protected virtual void Stop()
        {
            if (m_isStarted)
            {
                m_valueChangeHandler.ValuesChanged -= OnDataChange;
                Adapter.Unsubscribe("KepDCComServer");
                m_isStarted = false;
            }

            m_lazyNetworkService.Value.OnNetworkChange -= IpAddressesChanged;

            if (m_restartTimer != null)
            {
                m_restartTimer.Enabled = false;
                m_restartTimer.Dispose();

                m_restartTimer = null;
            }
        }

        /// <summary>
        /// Packages the configuration file from the source folder together with the library files
        /// that OpcUaDllNameHelper lists for the KepDCComServer component.
        /// </summary>
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            var filePaths = new List<string>
            {
                Path.Combine(sourcePath, ConfigFilename)
            };

            var includeComponents = new List<string> {"KepDCComServer"};
            filePaths.AddRange(OpcUaDllNameHelper.GetFilePathNames(includeComponents));
            return filePaths.ToArray();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the flags to the host's numeric codes. Read gives 1, Write gives 2, and Read with
        /// Write gives 3. Any other combination, including neither flag, gives 0.
        /// </summary>
        private static uint TranslateAccessRights(AccessRights rights)
        {
            if (rights == AccessRights.Read)
            {
                return 1u;
            }

            if (rights == AccessRights.Write)
            {
                return 2u;
            }

            if (rights == (AccessRights.Read | AccessRights.Write))
            {
                return 3u;
            }

            return 0u;
        }

        private void IpAddressesChanged(object sender, EventArgs e)
        {
            RestartOperationalIpAddresses();
        }

        /// <summary>
        /// Re-posts itself to the application thread when needed, because the WinForms timer and
        /// the state flags are used on that thread.
        /// </summary>
        private void RestartOperationalIpAddresses()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(RestartOperationalIpAddresses);
                return;
            }

            // Clearing the cache makes the next IPAddresses read fetch fresh addresses.
            m_ipAddresses = null;
            if (m_waitingOnIpAddress)
            {
                // First address after a waiting Init. The delayed setup runs now and
                // StartIfPossible is scheduled through NetworkChangeRestart. Because m_hasStarted
                // is true again, any network change before that tick is ignored.
                m_waitingOnIpAddress = false;
                m_hasStarted = true;
                PerformOperationalIpAddressesSetUp();
                CreateTimerAndStartAction(IpAddressChangedInterval, NetworkChangeRestart);
                return;
            }

            SoftStopAndRestart();
        }

        /// <summary>
        /// Each call adds one Tick handler. The matching StopTimerAndRestart call on the first tick
        /// removes it, which keeps handlers from piling up on the shared timer.
        /// </summary>
        private void CreateTimerAndStartAction(int restartInterval, EventHandler eventHandler)
        {
            m_restartTimer.Interval = restartInterval;
            m_restartTimer.Enabled = true;
            m_restartTimer.Tick += eventHandler;
        }

        /// <summary>
        /// Only disables the timer and detaches the given handler; it starts nothing.
        /// </summary>
        private void StopTimerAndRestart(EventHandler eventHandler)
        {
            m_restartTimer.Enabled = false;
            m_restartTimer.Tick -= eventHandler;
        }

        private void SoftStopAndRestart()
        {
            // Skipped while a soft stop is already in progress, or while startup has not yet
            // reached StartIfPossible.
            if (m_isStopping || m_hasStarted)
            {
                return;
            }

            m_isStopping = true;
            SoftStop();
        }

        private void SoftRestart(object sender, EventArgs e)
        {
            // Restart chain: SoftStop, then 3000 ms later this handler reconnects through
            // SoftInit, then 1000 ms later NetworkChangeRestart calls StartIfPossible, which
            // clears m_isStopping.
            StopTimerAndRestart(SoftRestart);
            SoftInit();
            CreateTimerAndStartAction(IpAddressChangedInterval, NetworkChangeRestart);
        }

        private void NetworkChangeRestart(object sender, EventArgs e)
        {
            StopTimerAndRestart(NetworkChangeRestart);
            StartIfPossible();
        }

        /// <summary>
        /// Receives value changes from the cache. It converts them to native variants, pins the
        /// array so its address stays fixed, and hands the address to the host's batch write
        /// together with one quality per value. On a false result it only logs.
        /// </summary>
        private void OnDataChange(object sender, int[] clientHandles, VariantValue[] variants, int size)
        {
            NativeVariant[] nativeVariants = default(NativeVariant[]);
            short[] qualityArray = default(short[]);
            GCHandle valueHandle = default(GCHandle);
            IntPtr valuePtr = default(IntPtr);
            // An empty notification returns before any allocation, so nothing needs freeing on
            // that path.
            if (clientHandles.Length == 0)
            {
                return;
            }

            int[] errors = new int[clientHandles.Length];
            string errorString = "Onchange OpcServerComlayer OnValueChanged failed";
            qualityArray = GetQualityArray(variants);
            nativeVariants = m_nativeHelper.ConvertToNativeVariants(variants);
            valueHandle = GCHandle.Alloc(nativeVariants, GCHandleType.Pinned);
            valuePtr = valueHandle.AddrOfPinnedObject();

            if (!Adapter
                .WriteBatch(clientHandles, Convert.ToUInt32(clientHandles.Length), valuePtr,
                    qualityArray, size, errors))
            {
                Log.Error(errorString);
            }

            // Releases the unmanaged memory held by the converted variants, then unpins the array;
            // both happen only after WriteBatch has returned.
            m_nativeHelper.FreeUnmanagedMemory(nativeVariants);
            valueHandle.Free();
        }

        /// <summary>
        /// Produces one OPC quality per variant, in the same order as the values passed alongside
        /// to WriteBatch.
        /// </summary>
        private short[] GetQualityArray(VariantValue[] variants)
        {
            var results = new short[variants.Length];
            for (var i = 0; i < variants.Length; i++)
            {
                var quality = DataItem.OpcQualityFromDataItemQuality(variants[i].Quality);
                results[i] = quality;
            }

            return results;
        }

        private void PerformOperationalIpAddressesSetUp()
        {
            // Outside development mode, the configuration file shipped in the startup folder is
            // copied into file storage under the application data policy before it is edited.
            if (!GlobalsBase.IsInDevelopmentMode)
            {
                GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(PeldevioApplication.StartupPath, ConfigFilename),
                    ApplicationConstantsCF.AppDataPolicy);
            }

            GetConfigurationPath();
            // The host is subscribed with the same CommonApplicationData path that
            // GetConfigurationPath has just rewritten. Tags are published only when Subscribe
            // returns true.
            if (Adapter.Subscribe(Path.Combine(
                GlobalsBase.Environment.Application.CommonApplicationData,
                ConfigFilename)))
            {
                HandleCreatedServer();
            }
        }

        /// <summary>
        /// Does nothing while Init is still waiting for an address. Otherwise it records the host's
        /// Stop result as the started state and clears both startup and stopping flags, so later
        /// network changes lead to soft restarts.
        /// </summary>
        private void StartIfPossible()
        {
            if (m_waitingOnIpAddress)
            {
                return;
            }

            m_isStarted = Adapter.Stop();
            m_isStopping = false;
            m_hasStarted = false;
        }

        private bool HandleCreatedServer()
        {
            // The tag filter comes from a type looked up by name in the entry assembly and created
            // by reflection. If the type or assembly is missing, or the instance does not
            // implement ITagExposure, the method throws ArgumentException instead of publishing an
            // unfiltered tag set.
            ITagExposure exposure = default(ITagExposure);
            var clientService = ServiceContainerCF.GetService<IOpcClientServiceCF>();
            var assembly = PeldevioApplication.GetEntryAssembly();
            if ((assembly != null))
            {
                var type = assembly.GetType("System.Designers.Runtime.Walkers.TagExposureDataContainer");
                if (type != null)
                {
                    exposure = Activator.CreateInstance(type) as ITagExposure;
                }
            }

            if (exposure == null)
            {
                throw new ArgumentException("Failed to create ITagExposure instance");
            }

            // filter out all the tags that are exposed from all the tags being used
            var activeTags = clientService.GlobalController.GetAllTags<IBasicTag>(TagsPredicate.UserTags | TagsPredicate.NonSystemTags)
                .Where(exposure.GetTagExposure).ToArray();
            var tagCount = activeTags.Count();
            // These parallel arrays share one index: slot i of every array describes the i-th
            // exposed tag.
            var points = new string[tagCount];
            var handles = new int[tagCount];
            var values = new object[tagCount];
            var nativeQualities = new uint[tagCount];
            var descriptions = new string[tagCount];
            var nodeIds = new string[tagCount];
            var infoToDeviceMap = new Dictionary<int, OpcUaServerTagInfo>();
            var index = 0;
            foreach (var tag in activeTags)
            {
                points[index] = tag.Name;
                // The handle slot carries the tag's update rate, and the quality slot below
                // carries the translated access code.
                handles[index] = tag.UpdateRate;
                nativeQualities[index] = TranslateAccessRights(tag.AccessRight);
                values[index] = BEDATATYPEConverter.GetDefaultValue(tag.GlobalDataTypeOrDataTypeIfDefault);
                descriptions[index] = tag.Description ?? string.Empty;

                // Example: with the option off, a tag whose SynchId is 42 is published under the
                // node id "42". With it on, the tag's name is used instead.
                nodeIds[index] = PublishTagNameAsNodeId ? tag.Name : tag.SynchId.ToString();

                // Device tag ids are one-based, so the tag at index 2 gets id 3. These ids key the
                // map that the subscription cache uses.
                var deviceTagId = index + 1;
                var info = new OpcUaServerTagInfo(tag, deviceTagId);
                infoToDeviceMap.Add(deviceTagId, info);
                index++;
            }

            // The cache is created and wired before ReadBatch, so host callbacks arriving during
            // creation already find a cache.
            ConfigureValueChangeHandler(infoToDeviceMap);

            // Only the default values are pinned, and only for the duration of the ReadBatch call.
            GCHandle valueHandle = GCHandle.Alloc(m_nativeHelper.ConvertToNativeVariants(values), GCHandleType.Pinned);
            IntPtr valuePtr = valueHandle.AddrOfPinnedObject();

            var createResult = m_comLayer.ReadBatch(points, handles, valuePtr, nativeQualities, descriptions, nodeIds, (uint)tagCount);
            valueHandle.Free();
            return createResult;
        }

        /// <summary>
        /// Each call replaces the cache and attaches OnDataChange to the new instance; SoftStop and
        /// Stop detach it from the old one only when m_isStarted was true.
        /// </summary>
        private void ConfigureValueChangeHandler(IDictionary<int, OpcUaServerTagInfo> infoToDeviceMap)
        {
            m_valueChangeHandler = new OpcUaTagSubscriptionCache(infoToDeviceMap, m_comLayer);
            m_valueChangeHandler.ValuesChanged += OnDataChange;
        }

        /// <summary>
        /// Compares the user with the decoded stored name and checks the password against the
        /// stored salted hash. Both checks run before the results are combined.
        /// </summary>
        private bool ValidateUserAndPassword(string user, string password)
        {
            var isUser = user == EncryptedUserName;
            var isPass = m_encryptionService.ValidateSaltedHash(HashPassword, password);
            return isUser && isPass;
        }

        private bool Read(int[] cookie, out VariantValue[] value, out bool[] success)
        {
            // This and the forwarders below delegate to the subscription cache, which exists only
            // after HandleCreatedServer has run.
            return m_valueChangeHandler.ReadTagValues(cookie, out value, out success);
        }

        private bool Write(int[] clientHandles, VariantValue[] value, out bool[] success)
        {
            return m_valueChangeHandler.WriteTagValues(clientHandles, value, out success);
        }

        private bool Subscribe(int[] request, int[] cookie, out int[] serverHandle, out bool[] success)
        {
            return m_valueChangeHandler.Subscribe(request, cookie, out serverHandle, out success);
        }

        private bool SubscribeReady(int[] cookie)
        {
            return m_valueChangeHandler.PublishAllSubscribed(cookie);
        }

        private bool Modify(int[] serverHandle, int[] cookie, int[] request, out int[] result, out bool[] success)
        {
            return m_valueChangeHandler.ChangeSubscriptionRates(serverHandle, cookie, request, out result, out success);
        }

        private bool Unsubscribe(int[] serverHandle, int[] cookie, out bool[] success)
        {
            return m_valueChangeHandler.Unsubscribe(serverHandle, cookie, out success);
        }

        /// <summary>
        /// Loads the configuration XML, lets OpcUaServerConfigurationManager apply this component's
        /// settings and brand data, and writes it back in place. XDocument.Load throws if the file
        /// is absent.
        /// </summary>
        private void GetConfigurationPath()
        {
            var pathToFile = Path.Combine(
                GlobalsBase.Environment.Application.CommonApplicationData,
                ConfigFilename);

            var doc = XDocument.Load(pathToFile);
            OpcUaServerConfigurationManager manager = new OpcUaServerConfigurationManager(this, m_brandService);
            manager.ModifyConfigurationFile(doc);
            doc.SaveAtomic(pathToFile, SaveOptions.None);
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Routed through the virtual properties so interface writes raise the same change
        /// notifications.
        /// </summary>
        int IOpcUaServerRootComponent.Port
        {
            get => Port;
            set => Port = value;
        }

        bool IOpcUaServerRootComponent.AllowAnonymousLogin
        {
            get => AllowAnonymousLogin;
            set => AllowAnonymousLogin = value;
        }

        /// <summary>
        /// The interface's EncryptedUserName maps to the stored converted field, and its UserName
        /// maps to the decoded class property.
        /// </summary>
        string IOpcUaServerRootComponent.EncryptedUserName
        {
            get => UserName;
            set => UserName = value;
        }

        string IOpcUaServerRootComponent.UserName
        {
            get => EncryptedUserName;
            set => EncryptedUserName = value;
        }

        /// <summary>
        /// HashedPassword exposes the stored hash directly. The interface Password getter also
        /// returns that hash, while its setter hashes the new value.
        /// </summary>
        string IOpcUaServerRootComponent.HashedPassword
        {
            get => Password;
            set => Password = value;
        }

        /// <summary>
        /// Excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        string IOpcUaServerRootComponent.Password
        {
            get => HashPassword;
            set => HashPassword = value;
        }

        string IOpcUaServerRootComponent.PasswordStrength
        {
            get => EncryptedPasswordStrength;
            set => EncryptedPasswordStrength = value;
        }

        string IOpcUaServerRootComponent.EncryptedPasswordStrength
        {
            get => PasswordStrength;
            set => PasswordStrength = value;
        }

        /// <summary>
        /// If true, will publish the Tag name as the node id
        /// If false, will publish the Tag id as the node id
        /// </summary>
        bool IOpcUaServerRootComponent.PublishTagNameAsNodeId
        {
            get => PublishTagNameAsNodeId;
            set => PublishTagNameAsNodeId = value;
        }

        OpcUaServerTagExposureOption IOpcUaServerRootComponent.ExposureOption
        {
            get => ExposureOption;
            set => ExposureOption = value;
        }

        OpcUaServerTagExposureDefaultValue IOpcUaServerRootComponent.ExposureDefaultValue
        {
            get => ExposureDefaultValue;
            set => ExposureDefaultValue = value;
        }

        /// <summary>
        /// Exposes the cached address list described on the class property.
        /// </summary>
        string[] IOpcUaServerRootComponent.IPAddresses => IPAddresses;

        string IOpcUaServerRootComponent.ConfigFilename => ConfigFilename;

        /// <summary>
        /// Exposes the credential check to the host, which passes the login name and password it
        /// receives.
        /// </summary>
        bool IOpcUaServerRootComponent.UserValidate(string user, string password)
        {
            return ValidateUserAndPassword(user, password);
        }

        /// <summary>
        /// The host calls these members through the back-reference set in Adapter.
        /// </summary>
        bool IOpcUaServerRootComponent.Read(int[] values, out VariantValue[] value, out bool[] success)
        {
            return Read(values, out value, out success);
        }

        bool IOpcUaServerRootComponent.Write(int[] clientHandles, VariantValue[] value, out bool[] success)
        {
            return Write(clientHandles, value, out success);
        }

        bool IOpcUaServerRootComponent.Subscribe(int[] request, int[] cookie, out int[] serverHandle, out bool[] success)
        {
            return Subscribe(request, cookie, out serverHandle, out success);
        }

        bool IOpcUaServerRootComponent.SubscribeReady(int[] cookie)
        {
            return SubscribeReady(cookie);
        }

        bool IOpcUaServerRootComponent.ModifySubscription(int[] serverHandle, int[] cookie, int[] request, out int[] result, out bool[] success)
        {
            return Modify(serverHandle, cookie, request, out result, out success);
        }

        bool IOpcUaServerRootComponent.Unsubscribe(int[] serverHandle, int[] cookie, out bool[] success)
        {
            return Unsubscribe(serverHandle, cookie, out success);
        }

        /// <summary>
        /// The lifecycle calls Init first, then Run, and finally Stop through IStoppable.
        /// </summary>
        void IStartup.Init()
        {
            Init();
        }

        void IStartup.Run()
        {
            Run();
        }

        void IStoppable.Stop()
        {
            Stop();
        }

        #endregion
    }
}
