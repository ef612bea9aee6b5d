using BrinoTra.Controls;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;
using BrinoTra.Plugin.Types;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;


namespace BradaVik.CSITool
{
    /// <summary>
    /// Primary plugin to provide calculation and user interface capability to compute and 
    /// report on the CSI incentive based upon the estimated uneffected
    /// yielded energy from the solar array located at a user-defined tilt and azimuth that roughly
    /// projects the optimal energy yield.
    /// </summary>
    [Localizable(false)]
    public class CSITool
    {
        /// <summary>
        /// These three constants are never read anywhere in this class.
        /// </summary>
        private const string ButtonLabel = "CSI Data";
        private const string ReportTitle = "CSI Results";
        private const string ReportEditPageTitle = "CSI Tool";

        /// <summary>
        /// Read-only property that is expected to provide the plugin with its name.
        /// </summary>
        public string GetPluginName
        {
            // This is a constant identity string; a host that matches on it will no longer find
            // the plugin if it changes.
            get { return "CSI"; }
        }

        /// <summary>
        /// Read-only property that is expected to provide the plugin with its version.
        /// </summary>
        public string GetPluginVersion
        {
            get { return "1.0"; }
        }

        /// <summary>
        /// Provide an interface to return a local instance of the plugin.  The host program
        /// will cast this object to a type system-dependent pointer to the plugin in question.
        /// Simply provide a fresh pointer that is essentially an assignment of 'this'.
        /// </summary>
        public object GetPlugin
        {
            // Every call returns the same instance, not a new object.
            get { return this; }
        }

        /// <summary>
        /// Provide a dummy interface that is expected by the host program tp reset and 
        /// recover any changes the UI made to the host program and restore.  The CSI
        /// tool does not use this function or change anything in the host program scopde.
        /// </summary>
        public void RestoreDefaultSettings()
        {
        }

        /// <summary>
        /// Function that creates a reference ot the plugin report data that is used to hold
        /// state prior to any calculations performed.
        /// </summary>
        /// <returns>A new, default-defined CSIReportData() object.</returns>
        private CSIReportData CreateUpdatedToolData()
        {
            // This class doesn't use the construct of a data object and so simply return the
            // actual object itself and let the task decide what to do with it.
            return new CSIReportData();
        }

        /// <summary>
        /// Provide a name that will be used to display the plugin data in the XMLTreeView
        /// for the debug panel.  Not truly essential, but a good thing to have for diagnostics.
        /// </summary>
        public string GetDataName
        {
            get { return "CSIReportData"; }
        }

        /// <summary>
        /// A section that is called by the host when the user finishes with the report UI page.  Not applicable
        /// for the CSI tool.
        /// </summary>
        /// <param name="dialogResult"></param>
        public void OnReportEditComplete(DialogResult dialogResult)
        {
        }

        /// <summary>
        /// Provides an interface to share data and that expected by the 'LoadedPDFReport' class
        /// within MFR.  Not used by the CSI tool.
        /// </summary>
        public string[] GetTitlePageDataPairs
        {
            // Returns null rather than an empty array, so callers must check for null before using
            // it.
            get { return null; }
        }

        /// <summary>
        /// Provide an interface to identify whether or not the given location is able to
        /// obtain a CSI rating.
        /// </summary>
        /// <param name="location">This class should be fed a SurveyReport.Location property during the call back from
        /// the host framework.</param> 
        /// <returns></returns>
        public bool IsCSILocation(CodedLocation location)
        {
            // The whole check is handed to CSIReportData.CSILocation, so null or non-ZIP locations
            // give false here as well.
            return CSIReportData.CSILocation(location);
        }

        /// <summary>
        /// Sends the design and the report's CSI choices to the CSI calculator (setting
        /// CSICalculatorUrl) as a GET query and stores the figures it answers with, a WebResults
        /// XML document, in the design's CSIDesignData, marked Current. A design with no surveys
        /// counts as unshaded. On any failure a CSIException is thrown and the design's data is
        /// left as it was: InvalidZipCode when the calculator refuses the ZIP code, ConnectFailure
        /// or ProxyFailure when it cannot be reached, Unknown otherwise.
        /// </summary>
        public CSIDesignData Upload(RoofDesign roofDesign)
        {
            var report = (RoofReport)roofDesign.Report;
            var location = report.Location as CodedLocation;
            if (!IsCSILocation(location))
                throw new CSIException(CSIErrorCode.InvalidZipCode);

            CSIReportData reportData = report.CSIReportData ?? new CSIReportData();
            PanelCharacteristics module = roofDesign.PanelCharacteristics ?? new PanelCharacteristics();
            int moduleCount = roofDesign.DisableModuleLayout
                ? roofDesign.EquipmentCollNoTarget.ModuleCount
                : roofDesign.EquipmentCollection.PanelCollection.Count;
            double access = roofDesign.ActiveSurveys.Count > 0 ? roofDesign.UnshadedPercent(roofDesign.WindowedAccess) : 1.0;

            string query = string.Format(CultureInfo.InvariantCulture,
                "{0}?zip={1}&utility={2}&customer={3}&incentive={4}&mounting={5}&latitude={6}&longitude={7}" +
                "&manufacturer={8}&model={9}&modules={10}&stc={11}&efficiency={12}&tilt={13}&azimuth={14}&access={15}",
                BrinoTra.Types.Properties.Settings.Default.CSICalculatorUrl, Uri.EscapeDataString(location.Code),
                reportData.UtilityType, reportData.CustomerType, reportData.IncentiveType, reportData.MountingMethod,
                location.Latitude, location.Longitude, Uri.EscapeDataString(module.Manufacturer ?? string.Empty),
                Uri.EscapeDataString(module.Model ?? string.Empty), moduleCount, roofDesign.ArraySTCSizeInWatts,
                roofDesign.CombinedInverterEfficiency, roofDesign.AnalysisSettings.Tilt, roofDesign.AnalysisSettings.Azimuth, access);

            WebResults results;
            try
            {
                using (WebResponse response = WebRequest.Create(new Uri(query)).GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    results = (WebResults)new XmlSerializer(typeof(WebResults)).Deserialize(stream);
                }
            }
            catch (WebException exception)
            {
                throw new CSIException(ToErrorCode(exception), exception);
            }
            catch (InvalidOperationException exception)
            {
                throw new CSIException(CSIErrorCode.Unknown, exception);
            }

            var csiDesignData = new CSIDesignData
            {
                Manufacturer = module.Manufacturer,
                Model = module.Model,
                CECRating = results.CECRating,
                CSIRating = results.CSIRating,
                DesignFactor = results.DesignFactor,
                IncentiveRate = results.IncentiveRate,
                Incentive = results.Incentive,
                OptimalTilt = results.OptimalTilt,
                OptimalAzimuth = results.OptimalAzimuth,
                WebStatus = WebStatus.Current
            };
            roofDesign.CSIDesignData = csiDesignData;
            return csiDesignData;
        }

        /// <summary>
        /// The error code of a failed request; the calculator refuses a ZIP code it does not serve
        /// with an error whose text holds CSIException.InvalidZipCode.
        /// </summary>
        private static CSIErrorCode ToErrorCode(WebException exception)
        {
            switch (exception.Status)
            {
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.Timeout:
                    return CSIErrorCode.ConnectFailure;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                case WebExceptionStatus.RequestProhibitedByProxy:
                    return CSIErrorCode.ProxyFailure;
                case WebExceptionStatus.ProtocolError:
                    if (exception.Response != null)
                    {
                        using (var reader = new StreamReader(exception.Response.GetResponseStream()))
                        {
                            if (reader.ReadToEnd().Contains(CSIException.InvalidZipCode))
                                return CSIErrorCode.InvalidZipCode;
                        }
                    }
                    return CSIErrorCode.Unknown;
                default:
                    return CSIErrorCode.Unknown;
            }
        }
    }
}
