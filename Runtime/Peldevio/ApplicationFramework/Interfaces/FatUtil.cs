using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Data structure containing partition properties.
    /// </summary>
    [Flags]
    public enum FatUtil : uint
    {
        /// <summary>
        /// Option to run a quick format. When selected, the file system performs a fast erase operation on a partition volume. blocks are 
        /// not explicitly erased, the file system is simply marked as unused. Because of this, data will be remain on the device although the 
        /// file system will not know where to access it, and files written by the file system can overwrite data that still exists on the partition. 
        /// Therefore, quick partition volume erase is suitable for rapid format but not for securely erasing partition data.  
        /// If the option is not set, the function performs a slow erase operation on the partition volume by overwriting the current contents with 1's, 
        /// executing a format on the volume, overwriting the current contents with 0's, and then executing a format on the volume. 
        /// Should be specified as a flag bit to the FatUtilFormat function
        /// </summary>
        FullFormat = 0x00000001,

        /// <summary>
        /// Specifies the file system format should force a format to be written out on the partition volume. 
        /// Current file system format disposition 	New disk should be formatted  		Allow file system to determine best format 
        /// TFAT 	Allow file system to determine best format 	New disk should be formatted 		TFAT 
        /// FAT 	Non-TFAT format 								Non-TFAT format 					Non-TFAT format 
        /// Custom format			Custom format					Custom format
        /// When set to FatUtilFormatTfat and a flat file system is present, the method returns an ERROR_ACCESS_DENIED error code.
        /// </summary>
        FormatTfat = 0x00000002,

        /// <summary>
        /// Option to ignore the file system volume state and allow the formatting to proceed, even with data files open on the volume. 
        /// When this flag is set, the caller is responsible for insuring that any volume structures left open are not used again after the format has been executed. 
        /// Otherwise, any function invoked using that open pointer, or using items derived from the pointer (such as an HBLOCK), will not work or will be 
        /// work on the new volume. 
        /// If the option is not set and there are open files, FatUtilFormat fails and returns an ERROR_DEVICE_IN_USE error code.
        /// </summary>
        DisableMountChk = 0x00000004,

        /// <summary>
        /// Securely wipe the the partition using SecureClearBlock function
        /// </summary>
        SecureWipe = 0x00000008,

        /// <summary>
        /// Specifies the file system format should use exFAT format
        /// </summary>
        FormatExfat = 0x00000010,

        /// <summary>
        /// Flag to check the file system of the volume on a store/partition to locate and fix physical corruption.
        /// </summary>
        ScanVerifyFix = 0x00000001
    }
}
