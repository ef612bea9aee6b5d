/*
 * Exposes read-only, application-scoped string settings through one shared instance. Each getter
 * reads its value from the ApplicationSettingsBase indexer by key, which gives the attribute's
 * default unless the config supplies a value. There are no setters, so callers such as NasaWeather
 * can only read these values.
 */
namespace BrinoTra.Types.Properties {
    
    /// <summary>
    /// Application settings of BrinoTra.Types: the addresses of the web services and downloads the
    /// program uses. Each defaults to the address the program has always used; an
    /// applicationSettings section for BrinoTra.Types.Properties.Settings in the program's
    /// &lt;exe&gt;.config overrides it.
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the new instance so that indexer access from several threads is
        /// serialized; the field is set once when the type is initialized, and Default returns that
        /// same instance to every caller.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// SpecialSetting.WebServiceUrl tags the value as a web service address; the license
        /// service setting below carries the same tag.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://weblogger.example/LoggerLogicMain.asmx")]
        public string IxteRo_WebLogger_LoggerLogicMain {
            get {
                // The key must match the property name exactly, because the indexer throws
                // SettingsPropertyNotFoundException for a name with no matching setting.
                return ((string)(this["IxteRo_WebLogger_LoggerLogicMain"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://license-service.example/Service.asmx")]
        public string LicenseServiceUrl {
            get {
                return ((string)(this["LicenseServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.vendor-site.example")]
        public string RegistrationBaseUrl {
            get {
                return ((string)(this["RegistrationBaseUrl"]));
            }
        }
        
        /// <summary>
        /// NasaWeather.GetData builds its request as this value, then '?' and the query, so the
        /// value must be the endpoint path with no query string of its own.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://power.larc.nasa.gov/api/temporal/climatology/point")]
        public string NasaWeatherUrl {
            get {
                return ((string)(this["NasaWeatherUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.brinotra.com/dl/")]
        public string EquipmentListsUrl {
            get {
                return ((string)(this["EquipmentListsUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.equipment-updates.example/dl/")]
        public string EquipmentV2Url {
            get {
                return ((string)(this["EquipmentV2Url"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.csi-calculator.example/epbb")]
        public string CSICalculatorUrl {
            get {
                return ((string)(this["CSICalculatorUrl"]));
            }
        }
    }
}
