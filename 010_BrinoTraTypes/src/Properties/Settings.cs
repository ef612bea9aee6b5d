namespace BrinoTra.Types.Properties {
    
    /// <summary>
    /// Application settings of BrinoTra.Types: the address of the web logger service.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://weblogger.example/LoggerLogicMain.asmx")]
        public string IxteRo_WebLogger_LoggerLogicMain {
            get {
                return ((string)(this["IxteRo_WebLogger_LoggerLogicMain"]));
            }
        }
    }
}
