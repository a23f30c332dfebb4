using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
    [Flags]
    internal enum AssemblyCacheFlags
    {
        ZAP = 0x1,
        GAC = 0x2,
        DOWNLOAD = 0x4
    }

    internal enum AssemblyCompareParts
    {
        Name = 0x1,
        MajorVersion = 0x2,
        MinorVersion = 0x4,
        BuildNumber = 0x8,
        RevisionNumber = 0x10,
        PublicKeyToken = 0x20,
        Culture = 0x40,
        Custom = 0x80,
        All = Name | MajorVersion | MinorVersion | BuildNumber | RevisionNumber | PublicKeyToken | Culture | Custom,
        Default = 0x100
    }

    [Flags]
    internal enum AssemblyNameDisplayFlags
    {
        Version = 0x1,
        Locale = 0x2,
        PublicKeyToken = 0x4,
        ProcessorArchitecture = 0x20,
        RetargetableFramework = 0x80,
        Full = Version + Locale + PublicKeyToken + ProcessorArchitecture + RetargetableFramework,       // B00000000000000000000000010100111 = 2**7 + 2**5 + 2**2 + 2**1 + 2**0
        ALL = Full
    }

    internal enum AssemblyNameParts
    {
        PublicKey,
        PublicKeyToken,
        HashValue,
        Name,
        MajorVersion,
        MinorVersion,
        BuildNumber,
        RevisionNumber,
        Culture,
        ProcessorIdArray,
        OsInfoArray,
        HashAlgId,
        Alias,
        CodeBaseUrl,
        CodeBaseLastModified,
        NullPublicKey,
        NullPublicKeyToken,
        Custom,
        NullCustom,
        Mvid,
        MaxParams
    }

    internal struct AssemblyInfo
    {
        public int FileSize;
        public int IdentityFlags;
        public long LastModified;
        [MarshalAs(UnmanagedType.LPWStr)] public string Path;
        public int PathLength;
    }

    internal enum CreateAssemblyNameObjectFlags
    {
        CANOF_DEFAULT = 0x0,
        CANOF_PARSE_DISPLAY_NAME = 0x1
    }

    [ComImport]
    [Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IAssemblyEnum
    {
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved
                          , out IAssemblyName ppName
                          , int dwFlags);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }

    [ComImport]
    [Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IAssemblyName
    {
        [PreserveSig]
        int SetProperty(
            [In] int PropertyId,
            [In] IntPtr pvProperty,
            [In] int cbProperty);

        [PreserveSig]
        int GetProperty(
            [In] int PropertyId,
            [Out] IntPtr pvProperty,
            [In, Out] ref uint pcbProperty);

        [PreserveSig]
        int ReserveProperty();

        [PreserveSig]
        int GetDisplayName(
            [Out] StringBuilder pDisplayName,
            [In, Out] ref int pccDisplayName,
            [In] int dwDisplayFlags);

        [PreserveSig]
        int BindToObject(
            [In] ref Guid refIID,
            [In, MarshalAs(UnmanagedType.Interface)] object pAsmBindSink,
            [In, MarshalAs(UnmanagedType.Interface)] object pApplicationContext,
            [In, MarshalAs(UnmanagedType.LPWStr)] string szCodeBase,
            [In] long llFlags,
            [In] IntPtr pvReserved,
            [In] int cbReserved,
            [Out] out IntPtr ppv);

        [PreserveSig]
        int GetName(
            [In, Out] ref int lpcwBuffer,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzName);

        [PreserveSig]
        int GetVersion(
            [Out] out int pdwVersionHi,
            [Out] out int pdwVersionLow);

        [PreserveSig]
        int IsEqual(
            [In, MarshalAs(UnmanagedType.Interface)] IAssemblyName pName,
            [In] int dwCmpFlags);

        [PreserveSig]
        int Clone([Out, MarshalAs(UnmanagedType.Interface)] out IAssemblyName pName);
    }
}
