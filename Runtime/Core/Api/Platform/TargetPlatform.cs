using System.Diagnostics.CodeAnalysis;

namespace Core.Api.Platform
{
    /// <summary>
    /// The suppression covers a CA1711 naming warning on this enum's name.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public enum TargetPlatform
    {
        Windows,
        WindowsCE,
        WindowsMobile = WindowsCE,

        // Other names the callers use for the same platforms.
        Desktop = Windows,
        Win32 = Windows,
        GraphicEditorWin = Windows,
        WM8 = Windows,
        Pc = Windows,
        PC = Windows,
        WPF = Windows,
        CE = WindowsCE,
        WinCE = WindowsCE,
        WinCe = WindowsCE,
        Wince = WindowsCE,
        CF = WindowsCE,
        NET_CF = WindowsCE,
        Compact = WindowsCE,
        CompactFramework = WindowsCE,
        WindowsCF = WindowsCE,
        WinCECompact = WindowsCE,
        WindowsCeNetCF = WindowsCE,
        CeNet350 = WindowsCE,
        Handheld = WindowsCE,
        ClientRuntime = WindowsCE,
        Notifier = WindowsCE,
        Device = WindowsCE,

        // Every platform (an implementation that fits any target).
        All,
        Any = All,

        // The Compact Framework platform of the SPB panels (its storage provider checks the version).
        CompactFrameworkSpb,

        // The Windows Store (WinRT) platform; its COM registration build gets a marker file.
        WindowsStore,

        // Names the IDE's style helper and the controls tool provider compare with.
        Terminal,
        Unknown,

        // No platform in particular: the IDE's platform factory (PlatformFactoryTool) takes an implementation of usage
        // None for every platform (the desktop network service names it); a value of its own.
        None,
        // The platform the project reads when no target is chosen; explicit value after the alias line.
        Control = 8,

        // The monochrome panels' target (the alarm viewer gives it a white background).
        ColorMono,

        // The IDE's own targets: the designer's test target and the simulation (preview) target.
        Test,
        Simulation,

        // The tool target (the tag monitor gives its buttons a white background there).
        Peldevio_Tool,

        // The VxWorks panels' platform (controls that raise no mouse enter/leave events there name it).
        VxWorks,

        // The name the desktop secure mail's platform factory usage gives every platform.
        AllPlatforms = All,

        // The IDE needle appearance tool's name for the Compact Framework platform.
        Cf = WindowsCE,

        // A terminal's platform until its description says otherwise (the IDE's Terminal class); a value of its own.
        HW = 101,
        // The 32-bit x86 target (the assembly validator picks the win-x86 runtime folder for it); explicit value after the alias lines.
        X86 = 14,
        // The 64-bit desktop platform (the .NET Core project container sets its Is64Bit flag from it).
        X64 = 15,
        // The target the renderable-image cross reference provider is bound to; no code shows which platform it is (own value).
        Standard = 102,
        // The target the screen editor's control tool gives new elements the plain style on; no code shows which platform it is (own value).
        Tsty = 103,
        // The .NET Core desktop target the toolbox's control browser compares against; no code shows which platform it is (own value).
        NetCore = 104,
        // The targets the IDE's symbol archive packages symbols for (Classic: the source files as they are;
        // DataPlus: rendered at their used size); no code shows which platforms they are (own values).
        Classic = 105,
        DataPlus = 106,
        // The web (WebAssembly) target whose simulation files the IDE's platform factory tool lists by file name; own value.
        Wasm = 107,
    }
}
