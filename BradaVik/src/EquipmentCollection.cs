/*
 * Keeps a roof's modules in PanelCollection along with the inverters that serve them, and links
 * modules to inverter strings by GUID. Each module stores its InverterStringGuid and each string
 * lists module GUIDs in ModulesInString, so every method that moves or removes modules updates
 * both sides. Inverters come from two sources: the single-design InverterCollection, and
 * multi-design inverters held by the roof report and listed here by GUID in _multiDesignInverters.
 * AllInverters merges the two, putting multi-design inverters first. Lookups by GUID go through
 * three dictionary caches that are rebuilt from scratch on a miss and cleared after structural
 * changes. AddModule and RestringInverters place modules through FindOrCreateNextInverterString,
 * and RemoveModule records each removed module's string so that adding the same GUID again puts it
 * back there.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.EquipmentLists;

namespace BradaVik
{
    /// <summary>
    /// This class contains the inverter, module and inverter string information for a given roof.
    /// </summary>
    [Serializable]
    public class EquipmentCollection : BaseEquipment, ICloneable, IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool) so that later calls, including the one from the
        /// finalizer, do nothing.
        /// </summary>
        private bool _alreadyDisposed;
        /// <summary>
        /// Number of new strings AddInverter creates on an inverter, and the count below which
        /// FindOrCreateNextInverterString adds a string to an existing inverter; at zero neither
        /// adds strings, though AddInverter still guarantees one.
        /// </summary>
        private int _stringsPerInverter;
        /// <summary>
        /// Cap on modules per string in FindOrCreateNextInverterString; zero or less means the cap
        /// comes from the inverter's MaximumModulesPerString at the roof's extreme temperatures.
        /// </summary>
        private int _modulesPerString;
        /// <summary>
        /// Backing field for PVOptimizerName, whose setter also refreshes the design's mismatch
        /// losses.
        /// </summary>
        private string _pvOptimizerName;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <remarks>Needed for serialization</remarks>
        public EquipmentCollection()
            : this(null)
        {
        }

        #region Fields

        //Possible memory leak: this list is a permanent cache of removed modules for making the undo available
        private readonly Dictionary<Guid, Guid> _removedModuleCache =
            new Dictionary<Guid, Guid>();

        //define cached inverter string lists
        private readonly Dictionary<Guid, InverterString> _inverterStringCache =
            new Dictionary<Guid, InverterString>();

        //define cached inverter lists
        private readonly Dictionary<Guid, InverterCharacteristics> _inverterCache =
            new Dictionary<Guid, InverterCharacteristics>();

        //define cached module lists
        private readonly Dictionary<Guid, PanelCharacteristics> _moduleCache =
            new Dictionary<Guid, PanelCharacteristics>();

        #endregion

        /// <summary>
        /// Constructor taking no target.
        /// </summary>
        /// <param name="equipment"></param>
        public EquipmentCollection(EquipmentCollNoTarget equipment)
            : base(equipment)
        {
            // Both lists start empty so that Count-based members such as GetModuleCount and
            // IsCsiModule work before anything is added; the parameterless constructor passes null
            // to the base constructor.
            PanelCollection = new List<PanelCharacteristics>();
            InverterCollection = new List<InverterCharacteristics>();
        }

        #region Properties

        /// <summary>
        /// List of collections of panels. They include inverter string info.
        /// </summary>
        public sealed override List<PanelCharacteristics> PanelCollection { get; set; }

        /// <summary>
        /// Return the number of modules.
        /// </summary>
        /// <returns></returns>
        public override int GetModuleCount()
        {
            // One entry per module in PanelCollection.
            return PanelCollection.Count;
        }

        /// <summary>
        /// Return the number of inverters.
        /// </summary>
        /// <returns></returns>
        public override int GetInverterCount()
        {
            // Counts through AllInverters, so multi-design inverters the roof report still
            // resolves are included along with InverterCollection.
            return AllInverters.Count;
        }

        /// <summary>
        /// Returns 1 whatever the number of modules in PanelCollection.
        /// </summary>
        public override int ModuleCountForPVWattCalculation()
        {
            return 1;
        }

        /// <summary>
        /// List of collections of inverters. They include inverter string info.
        /// </summary>
        public List<InverterCharacteristics> InverterCollection { get; set; }

        /// <summary>
        /// True if portrait orientation for the roof.
        /// </summary>
        [XmlIgnore]
        public bool PortraitOrientation
        {
            // There is only a setter; it swaps the panel template's width and height so that the
            // longer side becomes the height for portrait (true) or the width for landscape
            // (false). Example: a template 1.0 wide and 1.7 high, set to false, becomes 1.7 wide
            // and 1.0 high, and setting false again leaves it as it is. _panelTemplate must be set
            // before this is assigned.
            set
            {
                // Both sides are read before any write, so the swap below uses the original
                // values.
                var height = _panelTemplate.HeightMeters;
                var width = _panelTemplate.WidthMeters;
                if (value)
                {
                    // Swaps only when the panel is currently wider than high; square or already
                    // portrait templates are left unchanged.
                    if (width > height)
                    {
                        _panelTemplate.WidthMeters = height;
                        _panelTemplate.HeightMeters = width;
                    }
                }
                else
                {
                    // The landscape case mirrors the portrait one: it swaps only when the panel is
                    // currently higher than wide.
                    if (width < height)
                    {
                        _panelTemplate.WidthMeters = height;
                        _panelTemplate.HeightMeters = width;
                    }
                }
            }
        }

        /// <summary>
        /// True if a single inverter type is being used.
        /// </summary>
        [XmlIgnore]
        public bool IsSingleInverterType => InverterCharacteristics.IsSingleInverterType(AllInverters);

        /// <summary>
        /// True if a single panel type is being used.
        /// </summary>
        [XmlIgnore]
        public bool IsSingleModuleType => PanelCharacteristics.IsSingleModuleType(PanelCollection);

        /// <summary>
        /// True if all inverters can do string calculations.
        /// </summary>
        [XmlIgnore]
        public bool CanInverterDoStringCalculations
        {
            // All() is true on an empty sequence, so with no inverters this reports true.
            get { return AllInverters.All(item => item.CanDoStringCalculations); }
        }

        /// <summary>
        /// True if all panels can do string calculations.
        /// </summary>
        [XmlIgnore]
        public bool CanModuleDoStringCalculations
        {
            // Likewise true when PanelCollection is empty.
            get { return PanelCollection.All(item => item.CanDoStringCalculations); }
        }

        /// <summary>
        /// True if list of inverters are a CSI list.
        /// </summary>
        [XmlIgnore]
        public bool IsCsiInverter
        {
            // Each inverter's manufacturer and model must resolve in EquipmentLists; with no
            // inverters the result is true.
            get { return AllInverters.All(item => EquipmentLists.GetInverterModel(item.Manufacturer, item.Model) != null); }
        }

        /// <summary>
        /// True if list of panels is a CSI list.
        /// </summary>
        [XmlIgnore]
        public bool IsCsiModule
        {
            // An empty list gives true here through the explicit Count check.
            get { return PanelCollection.Count <= 0 || PanelCollection.All(item => EquipmentLists.GetPanelModel(item.Manufacturer, item.Model) != null); }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Add module method
        /// </summary>
        /// <param name="panelLocation"></param>
        /// <param name="panelCharacteristics"></param>
        public void AddModule(PanelLocation panelLocation, PanelCharacteristics panelCharacteristics)
        {
            // The target string is chosen in three tiers. First comes the string recorded when
            // this GUID was removed, then the string the module already names in
            // InverterStringGuid, and last the first open slot found by
            // FindOrCreateNextInverterString using the stored limits.
            InverterString inverterString = null;


            //Undo remove module
            if (_removedModuleCache.ContainsKey(panelLocation.PanelGuid))
            {
                // Restores the string GUID recorded at removal and drops the undo entry, so a
                // second add of the same GUID does not reuse it. If that string has since been
                // removed, GetInverterString returns null and the later tiers apply.
                panelCharacteristics.InverterStringGuid = _removedModuleCache[panelLocation.PanelGuid];
                _removedModuleCache.Remove(panelLocation.PanelGuid);
                inverterString = GetInverterString(panelCharacteristics.InverterStringGuid);
            }

            if (inverterString == null && panelCharacteristics.InverterStringGuid != Guid.Empty)
            {
                inverterString = GetInverterString(panelCharacteristics.InverterStringGuid);
            }

            if (inverterString == null)
            {
                // Returns null when no InverterTemplate is set, or when the template lacks a valid
                // name and no existing string has room; the module is then added unassigned.
                inverterString = FindOrCreateNextInverterString(panelCharacteristics, _stringsPerInverter, _modulesPerString);
            }


            // The module joins PanelCollection before it is linked; _moduleCache is not cleared
            // here, and GetModule picks the new GUID up by rebuilding on its next miss.
            PanelCollection.Add(panelCharacteristics);
            if (inverterString != null)
            {
                // Both sides of the link are written: the module's string GUID and the string's
                // module list.
                panelCharacteristics.InverterStringGuid = inverterString.Guid;
                inverterString.ModulesInString.Add(panelCharacteristics.Guid);
                // The string cache is reset after the change; the next GetInverterString rebuilds
                // it from AllInverters.
                _inverterStringCache.Clear();
            }

            // The added module becomes the PanelTemplate for later work.
            PanelTemplate = panelCharacteristics;
        }

        /// <summary>
        /// Find the next available inverter string with an open slot, or create a new inverter string.
        /// </summary>
        /// <param name="panelCharacteristics">The module that needs to be inserted into an inverter string.</param>
        /// <param name="stringsPerInverter">The maximum number of strings to allow on a single inverter.</param>
        /// <param name="modulesPerString">The maximum number of modules to allow in a single string.</param>
        /// <returns>Returns the inverter string that has available space, or a newly created inverter string.</returns>
        private InverterString FindOrCreateNextInverterString(PanelCharacteristics panelCharacteristics, int stringsPerInverter, int modulesPerString)
        {
            // Find the next available inverter string, starting with the inverter with the lowest index
            if (InverterTemplate != null)
            {
                // Walks AllInverters in order, multi-design inverters first, and returns the first
                // string with room. Only after all of an inverter's strings are full or skipped
                // does it try to add a string to that inverter, and then it moves on to the next
                // inverter.
                foreach (var inverter in AllInverters)
                {
                    // Prepare string statistics for use in string per inverter checks
                    var maxModulesOnInverter = 0;
                    // Sum of modules over all strings of this inverter; it is used for the
                    // per-inverter limit when string calculations are not possible.
                    var modulesOnInverter = 0;
                    foreach (var inverterString in inverter.InverterStrings)
                    {
                        modulesOnInverter += inverterString.ModulesInString.Count;
                        if (inverterString.ModulesInString.Count > maxModulesOnInverter)
                            maxModulesOnInverter = inverterString.ModulesInString.Count;
                    }

                    foreach (var inverterString in inverter.InverterStrings)
                    {
                        // For restringing, inverter strings with a module that is not in current design
                        // must be avoided. Inevitably, such a module should be the last one.
                        var maxModulesOnInverterString = inverter.MaxModulesPerInverter(panelCharacteristics);
                        // When either the inverter or the module cannot do string calculations,
                        // the limit applies per inverter: the current string is returned while the
                        // total plus the new module stays below MaxModulesPerInverter. Example:
                        // with a limit of 10 and 8 modules on the inverter, 8+1<10 returns the
                        // string; with 9 modules, 10<10 fails and the per-string checks below run.
                        if (!inverter.CanDoStringCalculations || !panelCharacteristics.CanDoStringCalculations)
                        {
                            if (modulesOnInverter + 1 < maxModulesOnInverterString)
                                return inverterString;
                        }
                        var modsInString = inverterString.ModulesInString.Count;
                        // Strings holding any GUID that GetModule cannot resolve in this
                        // collection are passed over, so restringing does not add to strings
                        // shared with another design.
                        if (!AreModulesInOtherDesign(inverterString.ModulesInString))
                        {
                            var maximumModulesPerString = modulesPerString;
                            // A limit of zero or less means no fixed value, so the electrical
                            // limit for this inverter and module at the roof's extreme
                            // temperatures is used.
                            if (maximumModulesPerString <= 0)
                            {
                                var temperatures = RoofReport.ExtremeTemperatures;
                                maximumModulesPerString = inverter.MaximumModulesPerString(temperatures, panelCharacteristics);
                            }
                            // The comparison is strict: with a limit of 12, a string holding 11
                            // accepts one more and a string holding 12 is full.
                            if (modsInString < maximumModulesPerString)
                            {
                                return inverterString;
                            }
                        }
                    }

                    // A new string is added only while the inverter has fewer than
                    // stringsPerInverter strings, so with a limit of zero this never happens.
                    // AddInverterString returns null if the inverter GUID no longer resolves.
                    if (inverter.InverterStrings.Count < stringsPerInverter)
                        return AddInverterString(inverter.Guid);
                }

                // Create a new inverter string
                if (InverterTemplate.HasValidName)
                {
                    // When no existing inverter can take the module, a clone of the template is
                    // added. AddInverter gives it at least one string, so index 0 exists.
                    var newInverter = (InverterCharacteristics)InverterTemplate.Clone();
                    AddInverter(newInverter);

                    return newInverter.InverterStrings[0];
                }
            }

            // Null when there is no template, or when the template lacks a valid name and no
            // existing string had room.
            return null;
        }

        /// <summary>
        /// Returns true as soon as one GUID is not found among this collection's modules through
        /// GetModule; a null or empty list gives false.
        /// </summary>
        private bool AreModulesInOtherDesign(IEnumerable<Guid> modulesInString)
        {
            if (modulesInString != null)
            {
                foreach (var guid in modulesInString)
                {
                    if (GetModule(guid) == null)
                    {
                        // Some modules are from another design (and the current design is probably multi-design)
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Remove module method
        /// </summary>
        /// <param name="moduleGuid"></param>
        public void RemoveModule(Guid moduleGuid)
        {
            // Scans every string on every inverter and removes the first match in each. If the
            // GUID sits in several strings, the last one scanned is the one remembered for undo.
            var inverterStringGuid = Guid.Empty;
            foreach (var inverter in AllInverters)
            {
                foreach (var inverterString in inverter.InverterStrings)
                {
                    for (var iModuleString = 0; iModuleString < inverterString.ModulesInString.Count; iModuleString++)
                    {
                        if (inverterString.ModulesInString[iModuleString] != moduleGuid)
                            continue;

                        inverterStringGuid = inverterString.Guid;
                        // The break right after RemoveAt stops the index from being used after the
                        // list shifts.
                        inverterString.ModulesInString.RemoveAt(iModuleString);
                        break;
                    }
                }
            }

            // Only the first PanelCollection entry with this GUID is removed.
            for (var iPanelCollection = 0; iPanelCollection < PanelCollection.Count; iPanelCollection++)
            {
                if (PanelCollection[iPanelCollection].Guid != moduleGuid)
                    continue;

                PanelCollection.RemoveAt(iPanelCollection);
                break;
            }

            // _moduleCache is used under its own lock here, in RemoveAllModules, in GetModule and
            // in RegenerateEquipmentGuids.
            lock (_moduleCache)
            {
                _moduleCache.Clear();
            }

            //remember the removed_module so we can re-add it again
            if (moduleGuid != Guid.Empty && inverterStringGuid != Guid.Empty)
            {
                // Any earlier undo entry for the GUID is replaced, since Dictionary.Add throws on
                // a duplicate key. A module that sat in no string is not recorded, so re-adding it
                // goes through normal placement.
                if (_removedModuleCache.ContainsKey(moduleGuid))
                {
                    _removedModuleCache.Remove(moduleGuid);
                }

                _removedModuleCache.Add(moduleGuid, inverterStringGuid);
            }
        }

        /// <summary>
        /// This method will remove all of the modules from all of the inverter strings.
        /// </summary>
        public void RemoveAllModules()
        {
            // Only GUIDs that resolve to this collection's modules are taken out of strings,
            // including strings on multi-design inverters; GUIDs from other designs stay.
            // Candidates are collected first because a list cannot change while foreach enumerates
            // it.
            foreach (var inverter in AllInverters)
            {
                foreach (var inverterString in inverter.InverterStrings)
                {
                    var modulesToRemove = new List<Guid>();
                    foreach (var moduleGuid in inverterString.ModulesInString)
                    {
                        var module = GetModule(moduleGuid);
                        if (module != null)
                            modulesToRemove.Add(moduleGuid);
                    }
                    foreach (var moduleGuid in modulesToRemove)
                    {
                        inverterString.ModulesInString.Remove(moduleGuid);
                    }
                }
            }
            // Cleared only after the string loop, because the GetModule lookups above need the
            // modules still present.
            PanelCollection.Clear();

            // The cache is emptied so that GetModule no longer returns the cleared modules.
            lock (_moduleCache)
            {
                _moduleCache.Clear();
            }
        }

        /// <summary>
        /// This method will retrieve the display data for a specific inverter and inverter string id for a given module guid.
        /// </summary>
        /// <param name="moduleGuid">The guid of the module to retrieve the inverter and inverter string data for.</param>
        /// <param name="inverterId">The guid of the inverter that the module is mounted on.</param>
        /// <param name="inverterStringId">The guid of the inverter string that the module is mounted on.</param>
        public void GetModuleDisplayIndexes(Guid moduleGuid, out int inverterId, out int inverterStringId)
        {
            // Both outputs default to -1 and stay that way when the module, its string or its
            // inverter cannot be found.
            inverterId = -1;
            inverterStringId = -1;

            var module = GetModule(moduleGuid);
            if (module == null)
                return;

            var inverterString = GetInverterString(module.InverterStringGuid);
            if (inverterString == null)
                return;

            var inverter = GetInverter(inverterString.InverterGuid);
            // When the string's inverter no longer resolves, the module's link is cleared, so
            // later calls stop at the string lookup and return -1.
            if (inverter == null)
            {
                // Inverter removed
                module.InverterStringGuid = Guid.Empty;
                return;
            }

            // Inverter id is 1 greater than the index
            var inverterIndex = inverter.Index;
            var inverterStringIndex = inverterString.Index;

            // Indexes are zero-based as set by ResequenceAllIndexes. Example: an inverter at index
            // 0 whose string is at index 2 is shown as inverter 1, string 3.
            inverterId = inverterIndex + 1;
            inverterStringId = inverterStringIndex + 1;
        }

        /// <summary>
        /// Set all of the module characteristics.
        /// </summary>
        /// <param name="newModule"></param>
        public void SetAllModuleCharacteristics(PanelCharacteristics newModule)
        {
            // Each existing module object is updated through InitData rather than replaced, so the
            // list keeps the same objects.
            foreach (var module in PanelCollection)
            {
                module.InitData(newModule);
            }
            // newModule itself becomes the template.
            PanelTemplate = newModule;
        }

        /// <summary>
        /// Modify inverter method
        /// </summary>
        /// <param name="inverterGuid"></param>
        /// <param name="newInverterInfo"></param>
        public void ModifyInverter(Guid inverterGuid, InverterCharacteristics newInverterInfo)
        {
            // An empty GUID applies the change to all: the template becomes newInverterInfo and
            // every inverter, single- or multi-design, is updated. A non-empty GUID updates only
            // that inverter and makes it the template, and an unknown non-empty GUID changes
            // nothing.
            if (inverterGuid != Guid.Empty)
            {
                var inverter = GetInverter(inverterGuid);
                if (inverter != null)
                {
                    inverter.InitData(newInverterInfo);
                    InverterTemplate = inverter;
                    return;
                }
            }
            else
            {
                // new inverter -> update all
                InverterTemplate = newInverterInfo;
                foreach (var inverter in AllInverters)
                {
                    inverter.InitData(newInverterInfo);
                }
            }
        }

        /// <summary>
        /// Used by RestringInverters. It removes single-design inverters, then unlinks all modules,
        /// then drops the now-empty strings of multi-design inverters. Index 0 is taken each time
        /// instead of a foreach because RemoveInverter changes InverterCollection.
        /// </summary>
        private void RemoveDesignOnlyInvertersAndStrings()
        {
            while (InverterCollection.Count > 0)
            {
                var inverter = InverterCollection[0];
                RemoveInverter(inverter.Guid);
            }

            RemoveModulesFromInverters();
            RemoveEmptyMultiDesignInverterStrings();
        }

        private void RemoveModulesFromInverters()
        {
            // Every linked module loses its GUID from its string, when that string resolves, and
            // has its own link cleared, which leaves all modules unassigned before they are placed
            // again.
            foreach (var panelCharacteristics in PanelCollection)
            {
                if (panelCharacteristics.InverterStringGuid != Guid.Empty)
                {
                    var inverterString = GetInverterString(panelCharacteristics.InverterStringGuid);
                    inverterString?.ModulesInString.Remove(panelCharacteristics.Guid);

                    panelCharacteristics.InverterStringGuid = Guid.Empty;
                }
            }
        }
        private void RemoveEmptyMultiDesignInverterStrings()
        {
            // Empty strings are collected first and removed afterwards, so InverterStrings is not
            // changed during enumeration. RemoveInverterString keeps at least one string per
            // inverter, so an inverter whose strings are all empty keeps one.
            foreach (var inverterGuid in _multiDesignInverters)
            {
                var inverter = GetInverter(inverterGuid);
                List<InverterString> inverterStringsToRemove =
                    new List<InverterString>();
                foreach (var string_ in inverter.InverterStrings)
                {
                    if (string_.ModulesInString.Count == 0)
                        inverterStringsToRemove.Add(string_);
                }
                foreach (var string_ in inverterStringsToRemove)
                    RemoveInverterString(string_);
            }
        }

        public void RemoveAllInverters()
        {
            // Iterating AllInverters while removing works because that property returns a new list
            // on each access.
            foreach (var inverter in AllInverters)
            {
                RemoveInverter(inverter.Guid);
            }
        }

        /// <summary>
        /// Remove inverter method
        /// </summary>
        /// <param name="inverterGuid"></param>
        public void RemoveInverter(Guid inverterGuid)
        {
            // Unknown GUIDs are ignored.
            var inverter = GetInverter(inverterGuid);
            if (inverter == null)
                return;

            // GetInverter fills the cache again on its next miss.
            _inverterCache.Clear();

            bool multiDesignInverterRemoved = false;
            // A multi-design inverter is only unlisted here and its object stays in the roof
            // report; a single-design one is taken out of InverterCollection.
            if (_multiDesignInverters.Contains(inverterGuid))
            {
                _multiDesignInverters.Remove(inverterGuid);
                multiDesignInverterRemoved = true;
            }
            else
                InverterCollection.Remove(inverter);

            // The remaining inverters are renumbered 0, 1, 2 and on without a gap.
            ResequenceAllIndexes();

            // This collection's modules lose their link to the removed inverter's strings; module
            // GUIDs from other designs stay in those strings.
            foreach (var inverterString in inverter.InverterStrings)
            {
                DisconnectSingleDesignModules(inverterString);
            }

            _inverterStringCache.Clear();

            // After a multi-design inverter leaves this collection, the roof report re-evaluates
            // its multi-design inverters.
            if (multiDesignInverterRemoved)
                _roofReport.ReclassifySingleMultiDesignInverters();

            // Mismatch losses are recomputed from the updated equipment when a design is attached.
            if (RoofDesign != null)
            {
                RoofDesign.SystemLosses.UpdateMismatch(this);
            }
        }

        /// <summary>
        /// Moves an inverter out of InverterCollection into the multi-design set, registers it in
        /// the roof report's MultiDesignInverters by GUID and flags its display data. If the GUID
        /// is already listed, only the removal and the renumbering happen.
        /// </summary>
        public override void ReclassifyInverterAsMultiDesign(Guid inverterGuid)
        {
            var inverter = GetInverter(inverterGuid);
            if (inverter == null)
                return;

            _inverterCache.Clear();
            _inverterStringCache.Clear();

            InverterCollection.Remove(inverter);

            if (!_multiDesignInverters.Contains(inverterGuid))
            {
                _multiDesignInverters.Add(inverterGuid);

                // Display data is created when missing so the flag can be set.
                if (inverter.InverterDisplayData == null)
                    inverter.InverterDisplayData = new InverterDisplayData();
                inverter.InverterDisplayData.MultiDesignInverter = true;

                _roofReport.MultiDesignInverters[inverterGuid] = inverter;
            }

            ResequenceAllIndexes();
        }

        /// <summary>
        /// Reverses the move: it ensures at least one string, unlists the GUID from the
        /// multi-design set and adds the object to InverterCollection unless an entry with the same
        /// GUID is already there. The roof report's MultiDesignInverters entry is not touched here.
        /// </summary>
        public override void ReclassifyInverterAsSingleDesign(InverterCharacteristics inverter)
        {
            if (inverter == null)
                return;

            _inverterCache.Clear();
            _inverterStringCache.Clear();

            if (inverter.InverterStrings.Count == 0)
            {
                AddInverterString(inverter.Guid);
            }

            _multiDesignInverters.Remove(inverter.Guid);

            if (InverterCollection.All(inverterCharacteristics => !inverterCharacteristics.Guid.Equals(inverter.Guid)))
            {
                InverterCollection.Add(inverter);
            }

            if (inverter.InverterDisplayData != null)
                inverter.InverterDisplayData.MultiDesignInverter = false;

            ResequenceAllIndexes();
        }

        /// <summary>
        /// Stored limit read by AddInverter and FindOrCreateNextInverterString; setting it does not
        /// restring, unlike RestringInverters.
        /// </summary>
        public int StringsPerInverter
        {
            get { return _stringsPerInverter; }
            set { _stringsPerInverter = value; }
        }

        /// <summary>
        /// Stored limit read by FindOrCreateNextInverterString; setting it does not restring.
        /// </summary>
        public int ModulesPerString
        {
            get { return _modulesPerString; }
            set { _modulesPerString = value; }
        }

        /// <summary>
        /// Negative arguments keep the stored limits, so a caller can change only one of them; zero
        /// is stored. With no modules nothing else happens. Otherwise single-design inverters are
        /// removed and the modules are placed again in PanelCollection order, with inverters
        /// created from InverterTemplate as needed.
        /// </summary>
        public void RestringInverters(int stringsPerInverter, int modulesPerString)
        {
            if (stringsPerInverter >= 0)
                _stringsPerInverter = stringsPerInverter;
            if (modulesPerString >= 0)
                _modulesPerString = modulesPerString;

            if (PanelCollection.Count <= 0)
                return;

            RemoveDesignOnlyInvertersAndStrings();

            foreach (var panelCharacteristics in PanelCollection)
            {
                var seachState = FindOrCreateNextInverterString(panelCharacteristics, _stringsPerInverter, _modulesPerString);
                // All modules were unlinked above, so each one takes the returned string unless
                // none is available, in which case it stays unassigned.
                if (seachState != null && panelCharacteristics.InverterStringGuid == Guid.Empty)
                {
                    panelCharacteristics.InverterStringGuid = seachState.Guid;
                    seachState.ModulesInString.Add(panelCharacteristics.Guid);
                }
            }
        }

        public void AddInverter(InverterCharacteristics inverter)
        {
            // The index is set from the count before adding and then rewritten by
            // ResequenceAllIndexes below, which numbers multi-design inverters first.
            inverter.Index = InverterCollection.Count;
            if (inverter.Guid == Guid.Empty)
            {
                // this inverter was just added, create guid
                var newInverterGuid = Guid.NewGuid();
                // An empty GUID gets a fresh one through UpdateGuidAndReferences before caching,
                // since the cache is keyed by GUID and Add throws if that key is already present.
                inverter.UpdateGuidAndReferences(newInverterGuid);
            }

            InverterCollection.Add(inverter);
            _inverterCache.Add(inverter.Guid, inverter);

            //Now add inverter strings to the inverter
            for (var iString = 0; iString < _stringsPerInverter; iString++)
            {
                // Creates _stringsPerInverter new strings on top of any the inverter already has.
                AddInverterString(inverter.Guid);
            }

            // some inverters with no inverter strings may be added, do not leave the list empty
            if (inverter.InverterStrings.Count == 0)
            {
                // With a limit of zero and no existing strings, one string is still added, so
                // InverterStrings[0] is available after this call.
                AddInverterString(inverter.Guid);
            }

            // The new inverter becomes the template for later automatic creation.
            InverterTemplate = inverter;

            ResequenceAllIndexes();

            if (RoofDesign != null)
            {
                RoofDesign.SystemLosses.UpdateMismatch(this);
            }
        }

        public InverterCharacteristics GetInverter(Guid guid)
        {
            // An empty GUID yields null without touching the cache.
            if (guid == Guid.Empty)
                return null;
            // On a miss the whole cache is rebuilt from AllInverters, so newly added or
            // reclassified inverters are found; a GUID still absent returns null and leaves the
            // rebuilt cache in place. GUIDs must be unique across both sources because
            // Dictionary.Add throws on a duplicate.
            if (_inverterCache.ContainsKey(guid))
                return _inverterCache[guid];
            else
            {
                _inverterCache.Clear();
                foreach (var inverter in AllInverters)
                    _inverterCache.Add(inverter.Guid, inverter);
                if (_inverterCache.ContainsKey(guid))
                    return _inverterCache[guid];
                else
                    return null;
            }
        }

        /// <summary>
        /// Resolves through GetInverter and then hides inverters listed as multi-design, so only
        /// InverterCollection members pass.
        /// </summary>
        private InverterCharacteristics GetSingleDesignInverter(Guid guid)
        {
            InverterCharacteristics inverter = GetInverter(guid);
            if (inverter != null)
            {
                if (_multiDesignInverters.Contains(inverter.Guid))
                {
                    inverter = null;
                }
            }
            return inverter;
        }

        //define convenience property for all inverters
        [XmlIgnore]
        public override List<InverterCharacteristics> AllInverters
        {
            get
            {
                // Builds a new list on each access, multi-design inverters first and then
                // InverterCollection, which sets the search order everywhere. Each access also
                // gives every inverter a fresh InverterDisplayData with the matching flag,
                // replacing display data set elsewhere.
                var ret = new List<InverterCharacteristics>();

                //Add multi-design inverters
                if (_roofReport != null)
                {
                    var toRemove = new List<Guid>();
                    foreach (var guid in _multiDesignInverters)
                    {
                        var inverter = _roofReport.GetMultiDesignInverter(guid);
                        if (inverter != null)
                        {
                            // Init display data
                            var displayData = new InverterDisplayData
                            {
                                MultiDesignInverter = true
                            };
                            inverter.InverterDisplayData = displayData;

                            ret.Add(inverter);
                        }
                        else
                        {
                            // GUIDs the roof report no longer resolves are pruned from
                            // _multiDesignInverters after the loop, since the set cannot change
                            // while it is enumerated, so reading this property can change state.
                            toRemove.Add(guid);
                        }
                    }

                    foreach (var guid in toRemove)
                    {
                        _multiDesignInverters.Remove(guid);
                    }
                }

                //Add single-design inverters
                foreach (var inverter in InverterCollection)
                {
                    // Init display data
                    var displayData = new InverterDisplayData
                    {
                        MultiDesignInverter = false
                    };
                    inverter.InverterDisplayData = displayData;
                    ret.Add(inverter);
                }

                return ret;
            }
        }


        //add inverter string to an inverter
        public InverterString AddInverterString(Guid inverterGuid)
        {
            // An unknown inverter GUID returns null. The new string's Index equals the current
            // string count, placing it last.
            var inverter = GetInverter(inverterGuid);
            if (inverter != null)
            {
                _inverterStringCache.Clear();
                var inverterString = new InverterString { InverterGuid = inverter.Guid, Index = inverter.InverterStrings.Count };

                inverter.InverterStrings.Add(inverterString);

                return inverterString;
            }
            return null;
        }

        //remove inverter string
        public void RemoveInverterString(Guid stringGuid)
        {
            // A GUID that does not resolve passes null on, and the overload ignores it.
            var inverterString = GetInverterString(stringGuid);
            RemoveInverterString(inverterString);
        }


        private void RemoveInverterString(InverterString inverterStringToRemove)
        {
            if (inverterStringToRemove == null)
                return;

            // This collection's modules are detached first; if GUIDs from other designs remain,
            // the string is kept.
            DisconnectSingleDesignModules(inverterStringToRemove);

            if (inverterStringToRemove.ModulesInString.Count > 0)
                return;

            var inverter = GetInverter(inverterStringToRemove.InverterGuid);
            if (inverter == null)
                return;

            //you can't delete the last string on an inverter
            if (inverter.InverterStrings.Count == 1)
                return;

            // Removing a string renumbers the rest from zero: taking out index 1 of three strings
            // leaves indexes 0 and 1.
            _inverterStringCache.Clear();
            inverter.InverterStrings.Remove(inverterStringToRemove);

            //reindex the inverter strings
            for (var i = 0; i < inverter.InverterStrings.Count; i++)
            {
                inverter.InverterStrings[i].Index = i;
            }
        }

        /// <summary>
        /// Only GUIDs that resolve to this collection's modules are unlinked, on both sides; other
        /// designs' GUIDs stay. Collecting first avoids changing the list during foreach.
        /// </summary>
        private void DisconnectSingleDesignModules(InverterString inverterString)
        {
            var toRemove = new List<Guid>();
            foreach (var moduleGuid in inverterString.ModulesInString)
            {
                var module = GetModule(moduleGuid);
                if (module != null)
                {
                    module.InverterStringGuid = Guid.Empty;
                    toRemove.Add(moduleGuid);
                }
            }
            foreach (var moduleGuid in toRemove)
            {
                inverterString.ModulesInString.Remove(moduleGuid);
            }
        }

        /// <summary>
        /// For each selected location, a module already in a string is unlinked from that source,
        /// or skipped when the source is the destination. A module with no resolvable string is
        /// looked up in PanelCollection, and then it is linked to the destination. Locations with
        /// no matching module are ignored.
        /// </summary>
        public void MoveToInverterString(InverterString destinationString, IEnumerable<PanelLocation> selectedPanels)
        {
            foreach (var panelLocation in selectedPanels)
            {
                var module = GetModule(panelLocation.PanelGuid);
                InverterString sourceString = null;

                if (module != null)
                {
                    sourceString = GetInverterString(module.InverterStringGuid);
                }

                if (sourceString != null)
                {
                    //don't do anything if it's the same 
                    if (destinationString.Guid == sourceString.Guid)
                        continue;

                    // Only the first occurrence in the source is removed; the module is fetched
                    // again by the same GUID.
                    for (var i = 0; i < sourceString.ModulesInString.Count; i++)
                    {
                        if (sourceString.ModulesInString[i] != panelLocation.PanelGuid)
                            continue;

                        module = GetModule(sourceString.ModulesInString[i]);
                        sourceString.ModulesInString.RemoveAt(i);
                        break;
                    }
                }
                else
                {
                    // Reached when no source string resolves; the first PanelCollection entry with
                    // a matching GUID is used.
                    foreach (var item in PanelCollection)
                    {
                        if (item.Guid != panelLocation.PanelGuid)
                            continue;

                        module = item;
                        break;
                    }
                }

                if (module != null)
                {
                    // Both the module's link and the destination list are updated.
                    module.InverterStringGuid = destinationString.Guid;
                    destinationString.ModulesInString.Add(module.Guid);
                    _inverterStringCache.Clear();
                }
            }
        }

        public InverterString GetInverterString(Guid inverterStringGuid)
        {
            // Follows the pattern of GetInverter: an empty GUID gives null and a hit returns the
            // cached string. A miss rebuilds the map from every string of AllInverters, and that
            // rebuild can also prune unresolved multi-design GUIDs.
            if (inverterStringGuid == Guid.Empty)
                return null;

            if (_inverterStringCache.ContainsKey(inverterStringGuid))
                return _inverterStringCache[inverterStringGuid];
            else
            {
                _inverterStringCache.Clear();
                foreach (var inverter in AllInverters)
                    foreach (var inverterString in inverter.InverterStrings)
                        _inverterStringCache.Add(inverterString.Guid, inverterString);
                if (_inverterStringCache.ContainsKey(inverterStringGuid))
                    return _inverterStringCache[inverterStringGuid];
                else
                    return null;
            }
        }

        public object Clone()
        {
            // The parameterless constructor gives the copy empty lists and caches, and the
            // settings below are assigned through their properties.
            var ret = new EquipmentCollection();
            ret.RoofReport = RoofReport;
            ret.RoofDesign = RoofDesign;
            ret.PanelTemplate = PanelTemplate;
            ret.InverterTemplate = InverterTemplate;
            ret.ModuleType = ModuleType;
            ret.StringsPerInverter = StringsPerInverter;
            ret.ModulesPerString = ModulesPerString;
            // Assigned after RoofDesign, so the copy's setter runs a mismatch update against the
            // copy while its lists are still empty.
            ret.PVOptimizerName = PVOptimizerName;

            //Don't clone the inverter display data since it doesn't get serialized and it is runtime only, not important to editor
            foreach (var inverter in MultiDesignInverters)
            {
                // Multi-design entries are added as they are without Clone, while single-design
                // inverters and panels below are cloned one by one.
                ret.MultiDesignInverters.Add(inverter);
            }

            // The copy's caches start empty and fill on its first lookups.
            foreach (var inverter in InverterCollection)
            {
                ret.InverterCollection.Add((InverterCharacteristics)inverter.Clone());
            }

            foreach (var panel in PanelCollection)
            {
                ret.PanelCollection.Add((PanelCharacteristics)panel.Clone());
            }

            return ret;
        }

        ~EquipmentCollection()
        {
            // The finalizer passes false, so only the flag is set and the roof report is not
            // touched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does the cleanup, and SuppressFinalize stops the finalizer from
            // running afterwards.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            // On explicit disposal, GUIDs of this collection's modules are removed from every
            // string of every multi-design inverter in the roof report, so the shared inverters
            // stop listing them. GUIDs of other designs stay, and candidates are gathered before
            // removal.
            if (isDisposing)
            {
                //Multi-Designs have cache of modules they don't own 
                //Clear those when we are done
                if (_roofReport != null)
                {
                    foreach (var multiDesignInverter in _roofReport.MultiDesignInverters)
                    {
                        foreach (var inverterString in multiDesignInverter.Value.InverterStrings)
                        {
                            var toRemove = new List<Guid>();
                            foreach (var module in inverterString.ModulesInString)
                            {
                                if (GetModule(module) != null)
                                {
                                    toRemove.Add(module);
                                }
                            }

                            foreach (var module in toRemove)
                            {
                                inverterString.ModulesInString.Remove(module);
                            }
                        }
                    }
                }
            }

            _alreadyDisposed = true;
        }

        public void ResequenceAllIndexes()
        {
            // Numbers inverters in the same order as AllInverters, multi-design first when a roof
            // report is attached and resolves them, and numbers each inverter's strings from zero.
            // Example: two multi-design inverters and one single-design inverter get indexes 0, 1
            // and 2. Unlike AllInverters, it neither prunes GUIDs nor resets display data.
            var index = 0;
            var allInverters = new List<InverterCharacteristics>();
            if (_roofReport != null)
            {
                foreach (var inverterGuid in _multiDesignInverters)
                {
                    var inverter = _roofReport.GetMultiDesignInverter(inverterGuid);
                    if (inverter != null)
                        allInverters.Add(inverter);
                }
            }
            foreach (var inverter in InverterCollection)
            {
                allInverters.Add(inverter);
            }

            foreach (var inverter in allInverters)
            {
                var stringIndex = 0;
                inverter.Index = index++;
                foreach (var inverterString in inverter.InverterStrings)
                {
                    inverterString.Index = stringIndex++;
                }
            }
        }

        /// <summary>
        /// Renames every multi-design inverter registered in the roof report, not only those listed
        /// in this collection, then InverterCollection and the template; _roofReport must be set.
        /// </summary>
        public void ChangeInverterNames(string manufacturer, string model)
        {
            //change all inverters from manufacturer and model

            //handle multi-design inverters
            foreach (var inverter in _roofReport.MultiDesignInverters)
            {
                inverter.Value.Manufacturer = manufacturer;
                inverter.Value.Model = model;
            }

            //handle single design inverters
            foreach (var inverter in InverterCollection)
            {
                inverter.Manufacturer = manufacturer;
                inverter.Model = model;
            }

            // The template is renamed only when one is set.
            if (_inverterTemplate != null)
            {
                _inverterTemplate.Manufacturer = manufacturer;
                _inverterTemplate.Model = model;
            }
        }

        /// <summary>
        /// Renames every module, and the panel template when one is set.
        /// </summary>
        public void ChangeModuleNames(string manufacturer, string model)
        {
            //change all modules from manufacturer and mdoel
            foreach (var module in PanelCollection)
            {
                module.Manufacturer = manufacturer;
                module.Model = model;
            }
            if (_panelTemplate != null)
            {
                _panelTemplate.Manufacturer = manufacturer;
                _panelTemplate.Model = model;
            }
        }

        public PanelCharacteristics GetModule(Guid moduleGuid)
        {
            // Follows the rebuild-on-miss pattern of GetInverter, with lookup and rebuild held
            // under the _moduleCache lock. Duplicate module GUIDs in PanelCollection would make
            // Add throw.
            if (moduleGuid == Guid.Empty)
                return null;

            lock (_moduleCache)
            {
                if (_moduleCache.ContainsKey(moduleGuid))
                    return _moduleCache[moduleGuid];
                else
                {
                    _moduleCache.Clear();
                    foreach (var module in PanelCollection)
                        _moduleCache.Add(module.Guid, module);
                    if (_moduleCache.ContainsKey(moduleGuid))
                        return _moduleCache[moduleGuid];
                }
            }
            // Reached when the GUID is still absent from PanelCollection after the rebuild.
            return null;
        }

        public bool HasInverter(Guid inverterGuid)
        {
            // True when the GUID resolves among all inverters, multi- or single-design.
            return GetInverter(inverterGuid) != null;
        }

        public override bool HasSingleDesignInverter(Guid inverterGuid)
        {
            // True only for inverters in the single-design set.
            return GetSingleDesignInverter(inverterGuid) != null;
        }

        public void FixUpDeprecatedInverterStringPanelCollection()
        {
            // Moves module GUIDs from each string's PanelCollection into ModulesInString and then
            // sets PanelCollection to null so it is not processed again. Only single-design
            // inverters are handled, and GUIDs are appended without checking for ones already
            // present.
            foreach (var inverter in InverterCollection)
            {
                foreach (var inverterString in inverter.InverterStrings)
                {
                    if (inverterString.PanelCollection != null && inverterString.PanelCollection.Count > 0)
                    {
                        foreach (var module in inverterString.PanelCollection)
                        {
                            inverterString.ModulesInString.Add(module.Guid);
                        }
                        // Setting the list to null marks the string as converted.
                        inverterString.PanelCollection = null;
                    }
                }
            }
        }

        public void RegenerateEquipmentGuids(List<PanelLocation> panelLocations)
        {
            // Gives every module, single-design inverter and string a fresh GUID and rewires
            // references. All caches and the multi-design list are cleared first, so multi-design
            // inverters leave this collection. Modules are renamed first to build the old-to-new
            // map with every link cleared; each string's list is then rebuilt through the map, and
            // last the caller's panel locations are remapped.
            lock (_moduleCache)
            {
                _moduleCache.Clear();
            }
            _inverterCache.Clear();
            _inverterStringCache.Clear();

            _multiDesignInverters.Clear();

            var moduleGuidDictionary = new Dictionary<Guid, Guid>();

            foreach (var module in PanelCollection)
            {
                var oldModuleGuid = module.Guid;
                var newModuleGuid = Guid.NewGuid();
                module.Guid = newModuleGuid;
                module.InverterStringGuid = Guid.Empty;
                moduleGuidDictionary.Add(oldModuleGuid, newModuleGuid);
            }

            foreach (var inverter in InverterCollection)
            {
                inverter.Guid = Guid.NewGuid();

                foreach (var inverterString in inverter.InverterStrings)
                {
                    inverterString.InverterGuid = inverter.Guid;
                    inverterString.Guid = Guid.NewGuid();

                    var moduleGuidsInString = new List<Guid>();

                    foreach (var moduleGuid in inverterString.ModulesInString)
                    {
                        // Every GUID in a string must belong to a module in PanelCollection;
                        // otherwise the dictionary indexer throws KeyNotFoundException.
                        var newModuleGuid = moduleGuidDictionary[moduleGuid];
                        moduleGuidsInString.Add(newModuleGuid);

                        // The module is found by its new GUID because the cache was cleared and is
                        // rebuilt from the renamed PanelCollection.
                        var module = GetModule(newModuleGuid);
                        if (module != null)
                        {
                            module.InverterStringGuid = inverterString.Guid;
                        }
                    }
                    //overwrite current module guids
                    inverterString.ModulesInString = moduleGuidsInString;
                }
            }

            foreach (var panelLocation in panelLocations)
            {
                var oldModuleGuid = panelLocation.PanelGuid;
                // Locations whose GUIDs are not in the map stay unchanged.
                if (moduleGuidDictionary.ContainsKey(oldModuleGuid))
                {
                    panelLocation.PanelGuid = moduleGuidDictionary[oldModuleGuid];
                }
            }
        }

        public List<Guid> ModulesInInverterOrString(
            InverterCharacteristics inverter, InverterString inverterString)
        {
            // A given string takes precedence and only its modules are returned; otherwise the
            // modules of every string on the inverter are returned. GUIDs from other designs are
            // filtered out, and two null arguments give an empty list.
            var ret = new List<Guid>();

            if (inverterString != null)
            {
                foreach (var moduleGuid in inverterString.ModulesInString)
                {
                    if (GetModule(moduleGuid) != null)
                        ret.Add(moduleGuid);
                }
            }
            else if (inverter != null)
            {
                foreach (var inv_str in inverter.InverterStrings)
                {
                    foreach (var moduleGuid in inv_str.ModulesInString)
                    {
                        if (GetModule(moduleGuid) != null)
                            ret.Add(moduleGuid);
                    }
                }
            }
            return ret;
        }

        public InverterCharacteristics FirstInverterWithIndex(int index)
        {
            // Returns the first inverter in AllInverters order with that Index, or null; indexes
            // come from ResequenceAllIndexes.
            foreach (var inv in AllInverters)
                if (inv.Index == index)
                    return inv;
            return null;
        }

        public override string PVOptimizerName
        {
            get
            {
                return _pvOptimizerName;
            }
            set
            {
                // A new name triggers a mismatch recompute when a design is attached.
                _pvOptimizerName = value;

                if (RoofDesign != null)
                {
                    RoofDesign.SystemLosses.UpdateMismatch(this);
                }
            }
        }

        [XmlIgnore]
        public override bool UsePVOptimizer
        {
            // A null, empty or whitespace-only name means no optimizer.
            get { return !string.IsNullOrWhiteSpace(PVOptimizerName); }
        }

        [XmlIgnore]
        public override bool UseMicroinverter
        {
            get
            {
                // True when any inverter in AllInverters is a microinverter; the loop stops at the
                // first one.
                bool anyMicro = false;
                foreach (var inverter in AllInverters)
                {
                    if (inverter.IsMicroinverter)
                    {
                        anyMicro = true;
                        break;
                    }
                }
                return anyMicro;
            }
        }

        #endregion
    }
}
