namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the driver licence service looks up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string ArgumentNullExceptionFormat {
            get {
                return ResourceManager.GetString("ArgumentNullExceptionFormat", resourceCulture);
            }
        }
        
        public static string DriverLicenseDisplayError_MsgBoxCaption {
            get {
                return ResourceManager.GetString("DriverLicenseDisplayError_MsgBoxCaption", resourceCulture);
            }
        }
        
        public static string DriverLicenseDisplayError_MsgBoxContent {
            get {
                return ResourceManager.GetString("DriverLicenseDisplayError_MsgBoxContent", resourceCulture);
            }
        }
        
        public static string DriverLicenseFileName {
            get {
                return ResourceManager.GetString("DriverLicenseFileName", resourceCulture);
            }
        }
        
        public static string DriverLicense_CabinetUnpackError {
            get {
                return ResourceManager.GetString("DriverLicense_CabinetUnpackError", resourceCulture);
            }
        }
        
        public static string DriverLicense_LicenseModificationError {
            get {
                return ResourceManager.GetString("DriverLicense_LicenseModificationError", resourceCulture);
            }
        }
        
        public static string DriverLicense_LicenseVersionCreateException {
            get {
                return ResourceManager.GetString("DriverLicense_LicenseVersionCreateException", resourceCulture);
            }
        }
        
        public static string DriverLicense_LicenseVersionReadException {
            get {
                return ResourceManager.GetString("DriverLicense_LicenseVersionReadException", resourceCulture);
            }
        }
        
        public static string DriverLicense_LicensesUpdateError {
            get {
                return ResourceManager.GetString("DriverLicense_LicensesUpdateError", resourceCulture);
            }
        }
        
        public static string DriverLicense_NoProtocolForDriverException {
            get {
                return ResourceManager.GetString("DriverLicense_NoProtocolForDriverException", resourceCulture);
            }
        }
        
        public static string DriverLicense_ProtocolErrorFirstPart {
            get {
                return ResourceManager.GetString("DriverLicense_ProtocolErrorFirstPart", resourceCulture);
            }
        }
        
        public static string DriverLicense_ProtocolErrorFourthPart {
            get {
                return ResourceManager.GetString("DriverLicense_ProtocolErrorFourthPart", resourceCulture);
            }
        }
        
        public static string DriverLicense_ProtocolErrorSecondPart {
            get {
                return ResourceManager.GetString("DriverLicense_ProtocolErrorSecondPart", resourceCulture);
            }
        }
        
        public static string DriverLicense_ProtocolErrorThirdPart {
            get {
                return ResourceManager.GetString("DriverLicense_ProtocolErrorThirdPart", resourceCulture);
            }
        }
        
        public static string DriverLicense_SpawnLicenseFile {
            get {
                return ResourceManager.GetString("DriverLicense_SpawnLicenseFile", resourceCulture);
            }
        }
        
        public static string DriverLicense_ThirdPartyLicensingFilePathFirstPart {
            get {
                return ResourceManager.GetString("DriverLicense_ThirdPartyLicensingFilePathFirstPart", resourceCulture);
            }
        }
        
        public static string LicenseVersionFile {
            get {
                return ResourceManager.GetString("LicenseVersionFile", resourceCulture);
            }
        }
        
        public static string LthAllLicenseFilesfilter {
            get {
                return ResourceManager.GetString("LthAllLicenseFilesfilter", resourceCulture);
            }
        }
        
        public static string No_Legacy_Third_Party_licenses {
            get {
                return ResourceManager.GetString("No_Legacy_Third_Party_licenses", resourceCulture);
            }
        }
    }
}
