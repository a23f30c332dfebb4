using System;
using Transfer;
using Transfer.Communication;
using TransferGUI.Utilities.Enums;

/// <summary>
/// Two entries are equal when both MAC and IP address match, so a panel that changes IP counts as a
/// different entry.
/// </summary>
internal class DeviceEntry : IEquatable<DeviceEntry>, ICloneable
{
	private readonly ITerminalInfo m_TerminalInfo;

	/// <summary>
	///     Gets the number of seconds since <see cref="Created" />.
	/// </summary>
	internal double ElapsedSeconds => (DateTime.UtcNow - Created).TotalSeconds;
	public ITerminalInfo TerminalInfo => m_TerminalInfo;
	public bool CopyToMemoryCard { get; set; }
	public bool DownloadProjectSourceCode { get; set; }
	public string SourceCodePassword { get; set; }
	public DateTime Created { get; set; }
	public TargetComparisonResult TargetMatch { get; set; }
	public int ProgressPercentage { get; set; }
	public int Index { get; set; }

	public DeviceEntry(ITerminalInfo terminalInfo) {
		m_TerminalInfo = terminalInfo;
		Created = DateTime.UtcNow;
	}

	public bool Equals(DeviceEntry other)
	{
		if (other is null)
			return false;

		// Throws if either entry's MAC address is null.
		if (!m_TerminalInfo.MacAddress.Equals(other.TerminalInfo.MacAddress))
			return false;

		return m_TerminalInfo.IpAddress.Equals(other.TerminalInfo.IpAddress);
	}

	public object Clone()
	{
		// Shallow copy: the clone shares the same terminal info instance.
		return MemberwiseClone();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as DeviceEntry);
	}

	public override int GetHashCode()
	{
		// Hashes the terminal info object rather than MAC and IP, so equal entries only share a
		// hash if the terminal info hashes that way.
		return m_TerminalInfo?.GetHashCode() ?? 0;
	}

	/// <summary>
	/// The panel's hardware id: the MAC address its discovery reply holds, by which the transfer finds
	/// a panel again (<see cref="ITransferService.GetIpAddressAsync"/>).
	/// </summary>
	public string SerialNumber => m_TerminalInfo.MacAddress;

	/// <summary>
	/// How the panel is connected ("USB" skips the upload page's network check); discovery reports no
	/// connection, so nothing sets it.
	/// </summary>
	public string ConnectionType { get; set; }
}
