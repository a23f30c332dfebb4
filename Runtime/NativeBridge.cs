/*
 * Connects an OPC UA item host interface to two native libraries, Article.dll and Archive.dll,
 * through P/Invoke. NativeBridge exposes one host per library: ArchiveInvoker implements
 * IOpcUaItemHost by calling Archive.dll exports, and ArticleInvoker inherits all of that but
 * overrides each protected call so it targets Article.dll with its own key. Every export takes an
 * access key string as its last argument. Calls go both ways: host methods call out to the
 * library, and Commence hands the library function pointers to managed callbacks. Those callbacks
 * forward reads, writes and subscription changes to the root component set through
 * OpcUaServerRoot, so that property must be set before the library can call back.
 */
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;

[OpcUaLicensed]
internal class NativeBridge {
    /// <summary>
    /// Used only by the ArchiveInvoker imports, because attribute arguments must be constants; the
    /// Article imports write their library name out in each attribute.
    /// </summary>
    private const string ArchiveLibrary = "Archive.dll";
    /// <summary>
    /// Each field gets its own invoker, so the two hosts keep separate callbacks, root components,
    /// cached keys and ignoreUnsubscribe flags.
    /// </summary>
    internal IOpcUaItemHost ArticleBridge = new NativeBridge.ArticleInvoker();
    internal IOpcUaItemHost ArchiveBridge = new NativeBridge.ArchiveInvoker();

    [OpcUaLicensed]
    private class ArticleInvoker : NativeBridge.ArchiveInvoker {
        /// <summary>
        /// Caches the key built by AccessKey; it is separate from the base class field of the same
        /// name because both are private.
        /// </summary>
        private string accessKey;

        /// <summary>
        /// The Article exports use the same entry point names and signatures as the Archive ones.
        /// CharSet.Unicode marshals the string arguments as UTF-16, and SetLastError keeps the
        /// native error code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("Article.dll", EntryPoint = "Commence", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleCommence(string name, nint userValidate, nint read, nint write, nint subscribe, nint subscribeReady, nint modifySubscription, nint unsubscribe, string key);
        [DllImport("Article.dll", EntryPoint = "Capture", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleCapture(string key);
        [DllImport("Article.dll", EntryPoint = "Supply", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint ArticleSupply(string key);
        [DllImport("Article.dll", EntryPoint = "Remark", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ArticleRemark(string key);
        [DllImport("Article.dll", EntryPoint = "Generate", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleGenerate(string key);
        [DllImport("Article.dll", EntryPoint = "Fall", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleFall(string name, string key);
        [DllImport("Article.dll", EntryPoint = "Shed", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleShed(string name, string key);
        [DllImport("Article.dll", EntryPoint = "Abandon", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleAbandon(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count, string key);
        [DllImport("Article.dll", EntryPoint = "Demand", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArticleDemand(int[] handles, uint count, nint values, short[] flags, int option, int[] results, string key);

        /// <summary>
        /// Builds the key once per instance from three resolved pieces joined in the order first,
        /// middle, last, where the piece named middle is resolved third. Because the cache test is
        /// IsNullOrEmpty, an empty result is resolved again on the next access.
        /// </summary>
        private string AccessKey {
            get {
                if (!string.IsNullOrEmpty(accessKey)) {
                    return accessKey;
                }
                string first = StringResolver.Resolve("", 60914);
                string last = StringResolver.Resolve("", 59970);
                string middle = StringResolver.Resolve("", 60422);
                accessKey = first + middle + last;
                return accessKey;
            }
        }

        /// <summary>
        /// Passes the seven callback pointers created by the base constructor, so the Article
        /// library calls back into the same On* handlers as the Archive one.
        /// </summary>
        protected override int InvokeCommence(string name) {
            return ArticleCommence(name, UserValidatePointer, ReadPointer, WritePointer, SubscribePointer, SubscribeReadyPointer, ModifySubscriptionPointer, UnsubscribePointer, AccessKey);
        }

        protected override int InvokeCapture() {
            return ArticleCapture(AccessKey);
        }

        protected override uint GetNextHandle() {
            return ArticleSupply(AccessKey);
        }

        protected override bool Start() {
            return ArticleRemark(AccessKey);
        }

        protected override int InvokeGenerate() {
            return ArticleGenerate(AccessKey);
        }

        protected override int InvokeFall(string name) {
            return ArticleFall(name, AccessKey);
        }

        protected override int InvokeShed(string name) {
            return ArticleShed(name, AccessKey);
        }

        protected override int InvokeAbandon(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count) {
            return ArticleAbandon(names, handles, data, types, labels, extras, count, AccessKey);
        }

        protected override int WriteBatch(int[] handles, uint count, nint values, short[] flags, int option, int[] results) {
            return ArticleDemand(handles, count, values, flags, option, results, AccessKey);
        }
    }

    [OpcUaLicensed]
    private class ArchiveInvoker : IOpcUaItemHost {
        /// <summary>
        /// Equals 0x80004005, the COM E_FAIL HRESULT; the callbacks return it to native code
        /// whenever the root component reports failure, and return 0 (S_OK) otherwise.
        /// </summary>
        private const int EFail = -2147467259;

        /// <summary>
        /// Unmanaged entry points for the callback delegates. They are protected so ArticleInvoker
        /// can pass the same pointers to its own Commence export.
        /// </summary>
        protected nint ModifySubscriptionPointer;
        protected nint UnsubscribePointer;
        protected nint SubscribeReadyPointer;
        protected nint SubscribePointer;
        protected nint ReadPointer;
        protected nint WritePointer;
        protected nint UserValidatePointer;
        /// <summary>
        /// The delegates are kept in fields because GetFunctionPointerForDelegate does not keep a
        /// delegate alive. Without these references the garbage collector could collect a delegate
        /// while native code still holds its pointer.
        /// </summary>
        private readonly ValuesCallback readCallback;
        private readonly ValuesCallback writeCallback;
        private readonly UnsubscribeCallback unsubscribeCallback;
        private readonly ModifySubscriptionCallback modifySubscriptionCallback;
        private readonly SubscribeReadyCallback subscribeReadyCallback;
        private readonly SubscribeCallback subscribeCallback;
        private readonly UserValidateCallback userValidateCallback;
        private readonly NativeValueHelper valueHelper;
        /// <summary>
        /// Set by Unsubscribe and Browse. While true, OnUnsubscribe reports success without calling
        /// the root component. No code here sets it back to false.
        /// </summary>
        private bool ignoreUnsubscribe;
        private string accessKey;
        private IOpcUaServerRootComponent rootComponent;

        [DllImport(ArchiveLibrary, EntryPoint = "Commence", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveCommence(string name, nint userValidate, nint read, nint write, nint subscribe, nint subscribeReady, nint modifySubscription, nint unsubscribe, string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Capture", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveCapture(string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Supply", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint ArchiveSupply(string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Remark", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ArchiveRemark(string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Generate", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveGenerate(string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Fall", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveFall(string name, string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Shed", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveShed(string name, string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Abandon", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveAbandon(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count, string key);
        [DllImport(ArchiveLibrary, EntryPoint = "Demand", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ArchiveDemand(int[] handles, uint count, nint values, short[] flags, int option, int[] results, string key);

        /// <summary>
        /// Creates each delegate and then its function pointer, in pairs, so every pointer field is
        /// filled before any Commence call can pass it to native code.
        /// </summary>
        internal ArchiveInvoker() {
            valueHelper = new NativeValueHelper();
            userValidateCallback = new UserValidateCallback(OnUserValidate);
            UserValidatePointer = Marshal.GetFunctionPointerForDelegate<UserValidateCallback>(userValidateCallback);
            readCallback = new ValuesCallback(OnRead);
            ReadPointer = Marshal.GetFunctionPointerForDelegate<ValuesCallback>(readCallback);
            writeCallback = new ValuesCallback(OnWrite);
            WritePointer = Marshal.GetFunctionPointerForDelegate<ValuesCallback>(writeCallback);
            subscribeCallback = new SubscribeCallback(OnSubscribe);
            SubscribePointer = Marshal.GetFunctionPointerForDelegate<SubscribeCallback>(subscribeCallback);
            subscribeReadyCallback = new SubscribeReadyCallback(OnSubscribeReady);
            SubscribeReadyPointer = Marshal.GetFunctionPointerForDelegate<SubscribeReadyCallback>(subscribeReadyCallback);
            modifySubscriptionCallback = new ModifySubscriptionCallback(OnModifySubscription);
            ModifySubscriptionPointer = Marshal.GetFunctionPointerForDelegate<ModifySubscriptionCallback>(modifySubscriptionCallback);
            unsubscribeCallback = new UnsubscribeCallback(OnUnsubscribe);
            UnsubscribePointer = Marshal.GetFunctionPointerForDelegate<UnsubscribeCallback>(unsubscribeCallback);
        }

        /// <summary>
        /// Same caching scheme as the subclass, but built from different resolved pieces, so each
        /// library gets its own key.
        /// </summary>
        private string AccessKey {
            get {
                if (!string.IsNullOrEmpty(accessKey)) {
                    return accessKey;
                }
                string first = StringResolver.Resolve("", 57928);
                string last = StringResolver.Resolve("", 62133);
                string middle = StringResolver.Resolve("", 61360);
                accessKey = first + middle + last;
                return accessKey;
            }
        }

        private IOpcUaServerRootComponent RootComponent {
            get {
                return rootComponent;
            }
            set {
                rootComponent = value;
            }
        }

        /// <summary>
        /// Each protected virtual wraps one Archive export and adds the key. The explicit interface
        /// methods call only these virtuals, which is how ArticleInvoker redirects every call.
        /// </summary>
        protected virtual int InvokeCommence(string name) {
            return ArchiveCommence(name, UserValidatePointer, ReadPointer, WritePointer, SubscribePointer, SubscribeReadyPointer, ModifySubscriptionPointer, UnsubscribePointer, AccessKey);
        }

        protected virtual int InvokeCapture() {
            return ArchiveCapture(AccessKey);
        }

        protected virtual uint GetNextHandle() {
            return ArchiveSupply(AccessKey);
        }

        protected virtual bool Start() {
            return ArchiveRemark(AccessKey);
        }

        protected virtual int InvokeGenerate() {
            return ArchiveGenerate(AccessKey);
        }

        protected virtual int InvokeFall(string name) {
            return ArchiveFall(name, AccessKey);
        }

        protected virtual int InvokeShed(string name) {
            return ArchiveShed(name, AccessKey);
        }

        protected virtual int InvokeAbandon(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count) {
            return ArchiveAbandon(names, handles, data, types, labels, extras, count, AccessKey);
        }

        protected virtual int WriteBatch(int[] handles, uint count, nint values, short[] flags, int option, int[] results) {
            return ArchiveDemand(handles, count, values, flags, option, results, AccessKey);
        }

        /// <summary>
        /// Returns 0 when the root component accepts the credentials and EFail otherwise. Native
        /// code passes both strings as BSTRs, as declared on UserValidateCallback.
        /// </summary>
        private int OnUserValidate(string user, string password) {
            if (!RootComponent.UserValidate(user, password)) {
                return EFail;
            }
            return 0;
        }

        /// <summary>
        /// Copies the native handle array, asks the root component for the values and per-item
        /// results, then writes values as native variants and results as per-item HRESULTs into
        /// buffers that native code supplies.
        /// </summary>
        private int OnRead(nint handlesPointer, uint count, nint valuesPointer, nint resultsPointer) {
            VariantValue[] values;
            bool[] results;
            // The handle array is converted before the zero-count check, so a count of 0 still
            // calls ConvertToInts and then returns 0 without calling the root component.
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            if (count == 0u) {
                return 0;
            }
            // When Read reports failure, neither output buffer is written and the whole call
            // returns EFail.
            if (!RootComponent.Read(handles, out values, out results)) {
                return EFail;
            }
            valueHelper.ConvertToNativeVariants(values, valuesPointer);
            valueHelper.ConvertFromBoolToHRESULT(results, resultsPointer);
            return 0;
        }

        /// <summary>
        /// Checks for a zero count before any conversion. It then turns each native value into a
        /// VariantValue and passes handles and values to the root component, copying back only the
        /// per-item results.
        /// </summary>
        private int OnWrite(nint handlesPointer, uint count, nint valuesPointer, nint resultsPointer) {
            if (count == 0u) {
                return 0;
            }
            bool[] results;
            object[] objects = valueHelper.ConvertToObjects(valuesPointer, count);
            // For example, with count 3, objects[0..2] each become a VariantValue at the same
            // index, so values stay aligned with handles.
            VariantValue[] values = new VariantValue[(int)count];
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            for (uint index = 0u; index < count; index++) {
                values[(int)index] = new VariantValue(objects[(int)index]);
            }
            if (!RootComponent.Write(handles, values, out results)) {
                return EFail;
            }
            valueHelper.ConvertFromBoolToHRESULT(results, resultsPointer);
            return 0;
        }

        /// <summary>
        /// Unlike OnRead and OnWrite, there is no zero-count short-circuit here, so the root
        /// component is called even with empty arrays. All three input arrays use the same count.
        /// </summary>
        private int OnModifySubscription(nint handlesPointer, nint firstPointer, nint secondPointer, nint outputPointer, uint count, nint resultsPointer) {
            int[] output;
            bool[] results;
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            int[] first = valueHelper.ConvertToInts(firstPointer, count);
            int[] second = valueHelper.ConvertToInts(secondPointer, count);
            // The output ints and per-item results are copied back only on success; on failure the
            // native buffers are left untouched.
            if (!RootComponent.ModifySubscription(handles, first, second, out output, out results)) {
                return EFail;
            }
            valueHelper.ConvertToNativeInts(output, outputPointer);
            valueHelper.ConvertFromBoolToHRESULT(results, resultsPointer);
            return 0;
        }

        /// <summary>
        /// Reads one input int per handle and forwards them to the root component. On success it
        /// writes one output int and one HRESULT per handle back to native memory.
        /// </summary>
        private int OnSubscribe(nint handlesPointer, nint inputPointer, nint outputPointer, uint count, nint resultsPointer) {
            int[] output;
            bool[] results;
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            int[] input = valueHelper.ConvertToInts(inputPointer, count);
            if (!RootComponent.Subscribe(handles, input, out output, out results)) {
                return EFail;
            }
            valueHelper.ConvertToNativeInts(output, outputPointer);
            valueHelper.ConvertFromBoolToHRESULT(results, resultsPointer);
            return 0;
        }

        /// <summary>
        /// Passes only the handles, with no per-item results, so the single return code is the
        /// whole outcome.
        /// </summary>
        private int OnSubscribeReady(nint handlesPointer, uint count) {
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            if (!RootComponent.SubscribeReady(handles)) {
                return EFail;
            }
            return 0;
        }

        /// <summary>
        /// Both input arrays are converted even when the flag makes the call return early, and in
        /// that case the results buffer is not written.
        /// </summary>
        private int OnUnsubscribe(nint handlesPointer, nint inputPointer, uint count, nint resultsPointer) {
            bool[] results;
            int[] handles = valueHelper.ConvertToInts(handlesPointer, count);
            int[] input = valueHelper.ConvertToInts(inputPointer, count);
            if (ignoreUnsubscribe) {
                return 0;
            }
            if (!RootComponent.Unsubscribe(handles, input, out results)) {
                return EFail;
            }
            valueHelper.ConvertFromBoolToHRESULT(results, resultsPointer);
            return 0;
        }

        /// <summary>
        /// Write-only. Every callback dereferences RootComponent, so this must be set before
        /// Subscribe registers the callbacks with native code.
        /// </summary>
        IOpcUaServerRootComponent IOpcUaItemHost.OpcUaServerRoot {
            set {
                RootComponent = value;
            }
        }

        uint IOpcUaItemHost.GetNextHandle() {
            return GetNextHandle();
        }

        bool IOpcUaItemHost.Start() {
            return Start();
        }

        /// <summary>
        /// Subscribe calls the Commence export, which registers the callback pointers. Each bool
        /// method maps a native return of 0 to true and any other value, such as an HRESULT error,
        /// to false.
        /// </summary>
        bool IOpcUaItemHost.Subscribe(string name) {
            return InvokeCommence(name) == 0;
        }

        bool IOpcUaItemHost.Connect() {
            return InvokeCapture() == 0;
        }

        bool IOpcUaItemHost.Stop() {
            return InvokeGenerate() == 0;
        }

        bool IOpcUaItemHost.Unsubscribe(string name) {
            // The flag is set before Fall runs, so any unsubscribe callbacks that native code
            // makes while handling Fall, or later, are acknowledged without reaching the root
            // component.
            ignoreUnsubscribe = true;
            return InvokeFall(name) == 0;
        }

        bool IOpcUaItemHost.Browse(string name) {
            // Browse sets the same flag as Unsubscribe before calling Shed, with the same effect
            // on later OnUnsubscribe callbacks.
            ignoreUnsubscribe = true;
            return InvokeShed(name) == 0;
        }

        /// <summary>
        /// ReadBatch goes to the Abandon export, and WriteBatch below goes to Demand. The arrays
        /// and data pointer pass through unchanged and the key is added by the virtual.
        /// </summary>
        bool IOpcUaItemHost.ReadBatch(string[] names, int[] handles, nint data, uint[] types, string[] labels, string[] extras, uint count) {
            return InvokeAbandon(names, handles, data, types, labels, extras, count) == 0;
        }

        bool IOpcUaItemHost.WriteBatch(int[] handles, uint count, nint values, short[] flags, int option, int[] results) {
            return WriteBatch(handles, count, values, flags, option, results) == 0;
        }

        /// <summary>
        /// The BStr attributes make the runtime read both arguments as COM BSTRs when native code
        /// calls through UserValidatePointer.
        /// </summary>
        internal delegate int UserValidateCallback([MarshalAs(UnmanagedType.BStr)] string user, [MarshalAs(UnmanagedType.BStr)] string password);
        /// <summary>
        /// Shared by the read and write callbacks, so OnRead and OnWrite must keep this exact
        /// parameter order for the native side.
        /// </summary>
        internal delegate int ValuesCallback(nint handles, uint count, nint values, nint results);
        internal delegate int SubscribeCallback(nint handles, nint input, nint output, uint count, nint results);
        internal delegate int SubscribeReadyCallback(nint handles, uint count);
        internal delegate int ModifySubscriptionCallback(nint handles, nint first, nint second, nint output, uint count, nint results);
        internal delegate int UnsubscribeCallback(nint handles, nint input, uint count, nint results);
    }
}
