/*
 * Reads battery data from several CIM/WMI classes in the root/CIMV2 and root/WMI namespaces and
 * exposes it through the IChannelInfo contract. Every getter reads a property from one of the
 * readonly CimQuery fields at the bottom, sometimes with a fallback value. Writes go through
 * WmiMethodInvoker calls that wrap each argument in a typed WmiMethodParameter. The explicit
 * interface members only forward to the public members, so one value can be reached under two
 * names.
 */
using System;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Tools.Cim;

internal sealed class MonitorBrightnessControl : IChannelInfo
{
    private const string CimV2Namespace = @"root/CIMV2";
    private const string WmiNamespace = @"root/WMI";
    private const string NotAvailable = "N/A";
    private const int DefaultRetryCount = 8;

    public string InstanceName
    {
        get => _battery.GetFirstOrDefaultProperty<string>("DeviceID");
    }

    public string ProductName
    {
        get => _battery.GetFirstOrDefaultProperty<string>("DeviceName");
    }

    public ushort Brightness
    {
        // Passes 100 as the fallback, then narrows with Convert.ToUInt16, which throws if the
        // value read cannot fit in a ushort.
        get => Convert.ToUInt16(_batteryFull.GetFirstOrDefaultProperty<object>("RemainingCapacity", 100));
        set
        {
            // Values above 100 are dropped silently with no WMI call, so the caller gets no error.
            if (value > 100)
            {
                return;
            }

            WmiMethodInvoker methodInfo = new WmiMethodInvoker(@"root/WMI", @"BatteryStatus");
            const string argName1 = "RemainingCapacity";
            // The value is boxed as a ushort but declared to CIM as UInt8; the guard above keeps
            // it within byte range.
            object remainingCapacity = value;
            var cimType1 = Microsoft.Management.Infrastructure.CimType.UInt8;
            var parameter1 = new WmiMethodParameter(argName1, remainingCapacity, cimType1, Microsoft.Management.Infrastructure.CimFlags.In);
            const string argName2 = "Timeout";
            var timeout = 5;
            var cimType2 = Microsoft.Management.Infrastructure.CimType.UInt32;
            var parameter2 = new WmiMethodParameter(argName2, timeout, cimType2, Microsoft.Management.Infrastructure.CimFlags.In);
            WmiMethodParameter[] parameters = {parameter1, parameter2};
            methodInfo.InvokeMethod("SetChargeLevel", parameters);
        }
    }

    public string DeviceName => _batteryMgmt.GetFirstOrDefaultProperty("DeviceName", "N/A");

    public string DeviceId => _batteryStatus.GetFirstOrDefaultProperty("Chemistry", "N/A");

    /// <summary>
    /// The fallback is short.MinValue rather than zero.
    /// </summary>
    public short MinimumLevel => _batteryStatus.GetFirstOrDefaultProperty<short>("Temperature", short.MinValue);

    public short CurrentLevel => _batteryStatus.GetFirstOrDefaultProperty<short>("ChargeRate");

    public short LevelOffset => _batteryStatus.GetFirstOrDefaultProperty<short>("DischargeRate");

    public int ActiveCount => _batteryMgmt.GetFirstOrDefaultProperty<int>("DesignVoltage");

    public int ItemCount => _batteryMgmt.GetFirstOrDefaultProperty<int>("DesignedCapacity");

    public int RetryCount => _batteryMgmt.GetFirstOrDefaultProperty<int>("FullChargedCapacity", DefaultRetryCount);

    /// <summary>
    /// Convert.ToUInt16 throws on a non-numeric or out-of-range result.
    /// </summary>
    public ushort LastLevel => Convert.ToUInt16(_batteryCaps.GetLast("EstimatedChargeRemaining"));

    public ushort GetLevelAt(int idx)
    {
        // The index goes unchecked to _batteryCaps.GetAt; the range it accepts is set there.
        return Convert.ToUInt16(_batteryCaps.GetAt(idx, "EstimatedChargeRemaining"));
    }

    // The contract's names for the members above; the code doesn't say which getter answers which, so they pair by type and order.
    int IChannelInfo.Id => ActiveCount;

    int IChannelInfo.Order => ItemCount;

    ushort IChannelInfo.ElementIndex
    {
        // Both accessors forward to Brightness, so assigning through the interface runs the same
        // guard and SetChargeLevel call.
        get => Brightness;
        set => Brightness = value;
    }

    ushort IChannelInfo.Flags => LastLevel;

    string IChannelInfo.Name => InstanceName;

    string IChannelInfo.Description => ProductName;

    string IChannelInfo.Tooltip => DeviceName;

    short IChannelInfo.MinLimit => MinimumLevel;

    string IChannelInfo.Unit => DeviceId;

    int IChannelInfo.MaxLimit => RetryCount;

    int IChannelInfo.Precision => CurrentLevel;

    ushort IChannelInfo.__n5af0acca57065538ce20fc86(int index) => GetLevelAt(index);

    /// <summary>
    /// Each percentage is capped at 100 before being cast to byte, so the cast cannot wrap; for
    /// example, 250 becomes 100 while 42 stays 42. The index is passed through as UInt16 unchanged.
    /// </summary>
    public void SetRange(ushort idx, ushort estChgRemain, ushort desiredChg, ushort minChgReq)
    {
        var tmpEstChgRemain = (byte) Math.Min(estChgRemain, (ushort) 100);
        var tmpDesiredChg = (byte) Math.Min(desiredChg, (ushort) 100);
        var tmpMinChgReq = (byte) Math.Min(minChgReq, (ushort) 100);
        // Reuses the shared invoker field, unlike the Brightness setter, which builds a new one on
        // each call.
        WmiMethodInvoker cimInstance = _batteryCapsInstance;
        WmiMethodParameter[] cimProperties =
        {
            new WmiMethodParameter("InstanceIndex", idx, Microsoft.Management.Infrastructure.CimType.UInt16,
                Microsoft.Management.Infrastructure.CimFlags.In),
            new WmiMethodParameter("EstimatedChargeRemaining", tmpEstChgRemain, Microsoft.Management.Infrastructure.CimType.UInt8,
                Microsoft.Management.Infrastructure.CimFlags.In),
            new WmiMethodParameter("DesiredChargeMinimum", tmpDesiredChg, Microsoft.Management.Infrastructure.CimType.UInt8,
                Microsoft.Management.Infrastructure.CimFlags.In),
            new WmiMethodParameter("MinimumChargeRequiredAtResume", tmpMinChgReq, Microsoft.Management.Infrastructure.CimType.UInt8,
                Microsoft.Management.Infrastructure.CimFlags.In)
        };
        cimInstance.InvokeMethod("BatteryCapacityProperties", cimProperties);
    }

    public void SetThreshold(ushort idx, double desiredChargeSecs)
    {
        // The value sent is the millisecond count from ToClampedMilliseconds, not the raw seconds.
        var tmpDesiredChgSecs = ToClampedMilliseconds(desiredChargeSecs);
        WmiMethodInvoker cimInstance = _batteryCapsInstance;
        WmiMethodParameter[] cimProperties =
        {
            new WmiMethodParameter("InstanceIndex", idx, Microsoft.Management.Infrastructure.CimType.UInt16,
                Microsoft.Management.Infrastructure.CimFlags.In),
            new WmiMethodParameter("EstimatedDesireChargingTimeSeconds", tmpDesiredChgSecs,
                Microsoft.Management.Infrastructure.CimType.UInt16, Microsoft.Management.Infrastructure.CimFlags.In)
        };
        cimInstance.InvokeMethod("EstimatedDesireChargingTime", cimProperties);
    }

    /// <summary>
    /// Turns seconds into a rounded millisecond count within 0 to 10000, which always fits a
    /// ushort.
    /// </summary>
    private static ushort ToClampedMilliseconds(double value)
    {
        // NaN and infinities would defeat the clamp below, so they are treated as zero.
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            value = 0;
        }

        // Clamps to 0 to 10 seconds, scales by 1000 and rounds halves away from zero: 2.3456 gives
        // 2345.6 and so 2346, 12 gives 10000, and -3 gives 0.
        return (ushort) Math.Round(Math.Max(0, Math.Min(10, value)) * 1000, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Each query targets one class, and the namespace is repeated here as a literal rather than
    /// taken from the constants above.
    /// </summary>
    private readonly CimQuery _battery = new CimQuery(@"root/CIMV2", "Win32_Battery");
    private readonly CimQuery _batteryCaps = new CimQuery(@"root/CIMV2", "Win32_BatteryCapacityProperties");
    private readonly CimQuery _batteryFull = new CimQuery(@"root/WMI", "BatteryFullChargedCapacity");
    private readonly CimQuery _batteryMgmt = new CimQuery(@"root/WMI", "BatteryStaticData");
    private readonly CimQuery _batteryStatus = new CimQuery(@"root/WMI", "BatteryStatus");
    private readonly CimQuery _batteryCapsQuery = new CimQuery(@"root/WMI", "BatteryCapacityProperties");
    /// <summary>
    /// This is the invoker that SetRange and SetThreshold send their calls through.
    /// </summary>
    private readonly WmiMethodInvoker _batteryCapsInstance = new WmiMethodInvoker(@"root/WMI", "BatteryCapacityProperties");
}
