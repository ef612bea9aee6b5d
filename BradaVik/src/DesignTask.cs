/*
 * Keeps one roof report in memory and loads it from or writes it to XML files, with RoofImage
 * registered as an extra serializer type. The RoofReport property creates a fresh report the first
 * time it is read while none exists, whereas ActiveSurveys and AddPanel read the field directly.
 * OpenReport, SaveReport and InitializeReport each replace or update that shared field and reset
 * its dirty flag. Both file operations switch culture through GeneralHelpers and switch back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BradaVik.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace BradaVik
{
    /// <summary>
    ///     Holds the roof report being worked on and opens, saves and initializes it.
    /// </summary>
    public class DesignTask : IDesignTask, IProvideReport
    {
        /// <summary>
        /// Shared state for every member; null until a report is opened or initialized, and set
        /// back to null when opening fails.
        /// </summary>
        private RoofReport _roofReport;

        #region Properties

        /// <summary>
        ///     Gets the active surveys for the current <see cref="_roofReport.CurrentRoofDesign" />
        /// </summary>
        /// <value>
        ///     The active surveys or null if there is no current <see cref="RoofReport" />
        /// </value>
        public IDictionary<string, RoofImage> ActiveSurveys
        {
            get
            {
                // Reads the field rather than the RoofReport property, so asking for surveys never
                // creates a report and gives null when none is loaded.
                if (_roofReport == null)
                    return null;

                return _roofReport.CurrentRoofDesign.ActiveSurveys;
            }
        }

        /// <summary>
        ///     Gets the roof designs for <see cref="_roofReport" />
        /// </summary>
        public RoofDesign[] RoofDesigns
        {
            // Goes through the RoofReport property, so reading the designs creates an empty report
            // if none exists yet.
            get { return RoofReport.RoofDesigns; }
        }

        /// <summary>
        ///     Gets the report for this class
        /// </summary>
        /// <remarks>Provides access to the Roof Report being mannipulated.</remarks>
        public RoofReport RoofReport
        {
            get
            {
                // Lazy creation: the first read with no report builds a default one through
                // InitializeReport.
                if (_roofReport == null)
                    InitializeReport();

                return _roofReport;
            }
        }

        #endregion Properties

        #region Methods

        public bool AddPanel(PanelLocation solarPanelInstance)
        {
            // Each module gets its own clone of the current design's panel characteristics, tagged
            // with the panel's Guid, so modules do not share one characteristics object. The
            // method returns true in every case that does not throw.
            PanelCharacteristics characteristics = (PanelCharacteristics)_roofReport.CurrentRoofDesign.PanelCharacteristics.Clone();
            characteristics.Guid = solarPanelInstance.PanelGuid;
            _roofReport.CurrentRoofDesign.AddModule(solarPanelInstance, characteristics);

            return true;
        }

        public bool OpenReport(string fullFilename, out string errorMessage)
        {
            //Init
            errorMessage = string.Empty;
            bool success = false;

            if (!string.IsNullOrEmpty(fullFilename))
            {
                // The old report is disposed and cleared before loading, so a failed load leaves
                // no report, and the next RoofReport read then builds a new one.
                _roofReport?.Dispose();
                _roofReport = null;

                // SetUSCulture reports whether it changed the culture; the finally block restores
                // the default only in that case, after both success and failure.
                bool changedCulture = GeneralHelpers.SetUSCulture();

                try
                {
                    Type[] otherType = { typeof(RoofImage) };
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(RoofReport), otherType);
                    using (XmlTextReader xmlTextReader = new XmlTextReader(fullFilename))
                    {
                        // With no resolver, the reader does not fetch external DTDs or entities
                        // named in the file.
                        xmlTextReader.XmlResolver = null;
                        _roofReport = (RoofReport)xmlSerializer.Deserialize(xmlTextReader);
                        xmlTextReader.Close();
                    }
                    // The fix-up calls run on the deserialized object before the file path is set
                    // and the report is marked clean.
                    _roofReport.FixUpReferences();
                    _roofReport.FixUpSystemLosses();
                    _roofReport.FullFilepath = fullFilename;
                    // Cleared last, so a freshly loaded report counts as unchanged whatever the
                    // earlier steps did.
                    _roofReport.IsDirty = false;

                    success = true;
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.LogException("[DesignTask::OpenReport] ", ex);
                    errorMessage = ex.Message;
                    _roofReport = null;
                    return false;
                }
                finally
                {
                    if (changedCulture)
                        GeneralHelpers.SetDefaultCulture();
                }
            }
            else
            {
                //Filename is invalid
                return success;
            }
        }

        public bool SaveReport(string fullFilename, Version version, out string errorMessage, bool updateReport = true)
        {
            //Init
            errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(fullFilename))
            {
                bool changedCulture = GeneralHelpers.SetUSCulture();

                // An empty prefix mapped to an empty namespace keeps the serializer from adding
                // its default xsi and xsd declarations to the root element.
                XmlSerializerNamespaces xmlNs = new XmlSerializerNamespaces();    //Output the namespaces
                xmlNs.Add("", "");

                Type[] otherType = { typeof(RoofImage) };
                var xmlSerializer = new XmlSerializer(typeof(RoofReport), otherType);
                try
                {
                    // With updateReport false, the path, version and dirty flag stay untouched, so
                    // the file is written as a copy and the report keeps its current identity.
                    if (updateReport)
                    {
                        _roofReport.FullFilepath = fullFilename;
                        if (version != null)
                            _roofReport.Version = version.ToString();
                    }

                    using (var xmlTextWriter = new XmlTextWriter(fullFilename, Encoding.UTF8))
                    {
                        xmlTextWriter.Formatting = Formatting.Indented;
                        xmlSerializer.Serialize(xmlTextWriter, _roofReport, xmlNs);

                        xmlTextWriter.Close();

                        // The dirty flag is cleared only after Serialize has returned without
                        // throwing.
                        if (updateReport)
                            _roofReport.IsDirty = false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.LogException("[DesignTask::SaveReport] ", ex);
                    errorMessage = ex.Message;
                    // After a failed write, the report forgets its path, but only if this call had
                    // set it.
                    if (updateReport)
                        _roofReport.FullFilepath = null;
                    return false;
                }
                finally
                {
                    if (changedCulture)
                        GeneralHelpers.SetDefaultCulture();
                }
            }
            return true;
        }

        public void InitializeReport()
        {
            InverterCharacteristics inverterCharacteristics = null;
            PanelCharacteristics panelCharacteristics = null;
            // Inverter and panel characteristics from the old current design are cloned before the
            // old report is disposed. The clones then become the new design's base equipment
            // templates; if there was no old report, both templates are null.
            if (_roofReport != null)
            {
                if (_roofReport.CurrentRoofDesign.InverterCharacteristics != null)
                    inverterCharacteristics = (InverterCharacteristics)_roofReport.CurrentRoofDesign.InverterCharacteristics.Clone();

                if (_roofReport.CurrentRoofDesign.PanelCharacteristics != null)
                    panelCharacteristics = (PanelCharacteristics)_roofReport.CurrentRoofDesign.PanelCharacteristics.Clone();

                _roofReport.Dispose();
            }
            _roofReport = new RoofReport();
            _roofReport.CurrentRoofDesign.BaseEquipment.InverterTemplate = inverterCharacteristics;
            _roofReport.CurrentRoofDesign.BaseEquipment.PanelTemplate = panelCharacteristics;
            // The angle scheme and AC voltage come from the user configuration each time a report
            // is initialized.
            _roofReport.AngleEstimationScheme = UserConfigDb.AngleEstimationScheme;
            _roofReport.AcOutputVoltage = UserConfigDb.UtilityVoltage;
            _roofReport.IsDirty = false;
        }

        #endregion Methods
    }
}
