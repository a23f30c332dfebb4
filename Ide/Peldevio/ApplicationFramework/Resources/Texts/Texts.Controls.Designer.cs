namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the alarm viewer and the web browser look up (in the same resources as the rest of the class).
    /// </summary>
    public partial class Texts {
        
        public static string AlarmItem_IsEnabledChanged {
            get {
                return ResourceManager.GetString("AlarmItem_IsEnabledChanged", resourceCulture);
            }
        }
        
        public static string AlarmItem_IsEnabledChanged_False {
            get {
                return ResourceManager.GetString("AlarmItem_IsEnabledChanged_False", resourceCulture);
            }
        }
        
        public static string AlarmViewerAcknowledgeClearAlarms {
            get {
                return ResourceManager.GetString("AlarmViewerAcknowledgeClearAlarms", resourceCulture);
            }
        }
        
        public static string AlarmViewerFXAcknowledgeVisible {
            get {
                return ResourceManager.GetString("AlarmViewerFXAcknowledgeVisible", resourceCulture);
            }
        }
        
        public static string AlarmViewerFXButtonPause {
            get {
                return ResourceManager.GetString("AlarmViewerFXButtonPause", resourceCulture);
            }
        }
        
        public static string AlarmViewerFXButtonResume {
            get {
                return ResourceManager.GetString("AlarmViewerFXButtonResume", resourceCulture);
            }
        }
        
        public static string AlarmViewerFXClearVisible {
            get {
                return ResourceManager.GetString("AlarmViewerFXClearVisible", resourceCulture);
            }
        }
        
        public static string AlarmViewerListViewItem {
            get {
                return ResourceManager.GetString("AlarmViewerListViewItem", resourceCulture);
            }
        }
        
        public static string AuditLog_Action_User {
            get {
                return ResourceManager.GetString("AuditLog_Action_User", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_AcknowlegeAllAlarms {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_AcknowlegeAllAlarms", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_AcknowlegeVisibleAlarms {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_AcknowlegeVisibleAlarms", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_AlarmAck {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_AlarmAck", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_ClearAlarms {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_ClearAlarms", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_ClearVisibleAlarms {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_ClearVisibleAlarms", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_Filter {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_Filter", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_Info {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_Info", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_Manage {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_Manage", resourceCulture);
            }
        }
        
        public static string AuditLog_AlarmViewer_Pause {
            get {
                return ResourceManager.GetString("AuditLog_AlarmViewer_Pause", resourceCulture);
            }
        }
        
        public static string AuditLog_ChangeAlarmStatus {
            get {
                return ResourceManager.GetString("AuditLog_ChangeAlarmStatus", resourceCulture);
            }
        }
        
        public static string AuditLog_ComponentName_AlarmViewerFX {
            get {
                return ResourceManager.GetString("AuditLog_ComponentName_AlarmViewerFX", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_AckAlarm {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_AckAlarm", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_AlarmViewerFilter {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_AlarmViewerFilter", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_AlarmViewerInfo {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_AlarmViewerInfo", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_AlarmViewerManage {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_AlarmViewerManage", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_AlarmViewerPause {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_AlarmViewerPause", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_ClearAlarm {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_ClearAlarm", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_ClearVisibleAlarm {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_ClearVisibleAlarm", resourceCulture);
            }
        }
        
        public static string AuditLog_TaskTitle_NewAlarmAck {
            get {
                return ResourceManager.GetString("AuditLog_TaskTitle_NewAlarmAck", resourceCulture);
            }
        }
        
        public static string WebBrowser_TheWebBrowserForBrand {
            get {
                return ResourceManager.GetString("WebBrowser_TheWebBrowserForBrand", resourceCulture);
            }
        }
    }
}
