// The screen alias page's texts, looked up by name.
namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    public partial class TextsIde {
        
        public static string ImportInstanceTagsVerificationHeader {
            get {
                return ResourceManager.GetString("ImportInstanceTagsVerificationHeader", resourceCulture);
            }
        }
        
        public static string ImportInstanceTagsVerification {
            get {
                return ResourceManager.GetString("ImportInstanceTagsVerification", resourceCulture);
            }
        }
        
        public static string AliasInstance {
            get {
                return ResourceManager.GetString("AliasInstance", resourceCulture);
            }
        }
        
        public static string AliasInvalidChars {
            get {
                return ResourceManager.GetString("AliasInvalidChars", resourceCulture);
            }
        }
        
        public static string AliasWithSameInstanceName {
            get {
                return ResourceManager.GetString("AliasWithSameInstanceName", resourceCulture);
            }
        }
        
        public static string InvalidAliasInstanceValue {
            get {
                return ResourceManager.GetString("InvalidAliasInstanceValue", resourceCulture);
            }
        }
        
        public static string Alias {
            get {
                return ResourceManager.GetString("Alias", resourceCulture);
            }
        }
        
        public static string InstanceWithSameAliasName {
            get {
                return ResourceManager.GetString("InstanceWithSameAliasName", resourceCulture);
            }
        }
        
        public static string DeleteLastAliasInstanceErrorMessage {
            get {
                return ResourceManager.GetString("DeleteLastAliasInstanceErrorMessage", resourceCulture);
            }
        }
        
        public static string WantToDisconnectAllAliases {
            get {
                return ResourceManager.GetString("WantToDisconnectAllAliases", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteAliasInstanceUpdateReferencesToDefault {
            get {
                return ResourceManager.GetString("DeleteAliasInstanceUpdateReferencesToDefault", resourceCulture);
            }
        }
        
        public static string DeviatesFromDefaultValueFor {
            get {
                return ResourceManager.GetString("DeviatesFromDefaultValueFor", resourceCulture);
            }
        }
        
        public static string IsNotDefaultTypeFor {
            get {
                return ResourceManager.GetString("IsNotDefaultTypeFor", resourceCulture);
            }
        }
        
        public static string TagDoesNotExist {
            get {
                return ResourceManager.GetString("TagDoesNotExist", resourceCulture);
            }
        }
        
        public static string DeviatesFromDefaultTypeFor {
            get {
                return ResourceManager.GetString("DeviatesFromDefaultTypeFor", resourceCulture);
            }
        }
        
        public static string UpdatingAliasesAndInstances {
            get {
                return ResourceManager.GetString("UpdatingAliasesAndInstances", resourceCulture);
            }
        }
    }
}
