using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Core.Api.DI.PlatformFactory {
  /// <summary>
  /// Enumeration with all supported Cpu architectures.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpu")]
  [SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
  [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
  [Flags,
    System.Reflection.Obfuscation(Exclude = false, Feature = "rename,legacyXmlSerialization")
  ]
  public enum CpuArchitecture {
    /// <summary>
    /// To handle the case of "not any".  
    /// </summary>
    None = 0,

    /// <summary>
    /// The x86 architecture.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "x")]
    x86 = 1,

    /// <summary>
    /// The armv4i architecture
    /// </summary>
    ArmV4I = 2,

    /// <summary>
    /// The armv7 architecture.
    /// </summary>
    ArmV7 = 4,

    /// <summary>
    /// Any architecture will do. Used when a plugin can run on any architecture.
    /// </summary>
    Any = Int32.MaxValue,

    /// <summary>
    /// The armv4 architecture.
    /// </summary>
    Armv4 = 8,

    /// <summary>
    /// The x64 architecture.
    /// </summary>
    x64 = 16,

    Unknown = None,
    All = Any,
    AnyCPU = Any,
    Arm = ArmV4I,
    X86 = x86,
    Armv4i = ArmV4I,
    All32Bit = x86 | ArmV4I | ArmV7 | Armv4,
    All64Bit = x64,

    /// <summary>
    /// The SH4 architecture.
    /// </summary>
    Sh4 = 32,

    /// <summary>
    /// The MIPS architecture.
    /// </summary>
    Mips = 64
  }
}
