using System;
using System.Collections.Generic;
using System.Globalization;
using BrinoTra.Plugin.Resources;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BrinoTra.Plugin.Types
{
    [Serializable]
    public class InverterString : ICloneable
    {
        public InverterString()
        {
            // Always initialize a new GUID
            Guid = Guid.NewGuid();
        }

        public System.Guid Guid
        {
            get;
            set;
        }

        // The GUID of the inverter this string is connected to
        public System.Guid InverterGuid
        {
            get;
            set;
        }

        public List<PanelCharacteristics> PanelCollection
        {
            get;
            set;
        }

        private List<Guid> _modulesInString;

        // Contains the list of panels that make up the string
        public List<Guid> ModulesInString
        {
            get
            {
                if (_modulesInString == null)
                {
                    // Make sure it's not null
                    _modulesInString = new List<Guid>();
                }

                return _modulesInString;
            }
            // Assigning null leaves an empty list, so ModulesInString never returns null.
            set
            {
                // Cycle through and copy every element. This prevents two
                // strings from ever referencing the same object
                _modulesInString = new List<Guid>();

                // Cycle through values to make sure we copy the correct values
                if (value != null)
                {
                    foreach (var module in value)
                    {
                        _modulesInString.Add(module);
                    }
                }
            }
        }

        // Makes a copy of this instance with its own list of modules
        public object Clone()
        {
            // Make the returned clone
            var returnedClone = (InverterString) MemberwiseClone();

            // Assigning through the setter gives the clone its own copy
            // of the module list
            returnedClone.ModulesInString = ModulesInString;

            // The copy is shallow apart from the module list. It keeps the same Guid,
            // PanelCollection list and InverterDisplayData as the original.
            return returnedClone;
        }

        /// <summary>
        /// Index is zero-based, so the label shows Index + 1.
        /// </summary>
        [Localizable(false)]
        public override string ToString()
        {
            // String label
            string stringLabel = string.Format(CultureInfo.CurrentCulture, TextMessages.StringLC + " {0} ({1} {2})",
                Index + 1,
                ModulesInString.Count,
                ModulesInString.Count == 1 ? TextMessages.PanelLC : TextMessages.PanelsLC);

            // Add more information for new-style string lists
            if ((InverterDisplayData != null) && (InverterDisplayData.MultiDesignInverter))
            {
                // Should the number of modules of the string appear?
                int modulesInString = this.ModulesInString.Count;
                int designCount = InverterDisplayData.DesignCount;
                int modulesInOtherDesigns = InverterDisplayData.ModulesInOtherDesigns;
                int modulesInThisDesign = modulesInString - modulesInOtherDesigns;
                // Only when more than one design exists and other designs contribute modules is
                // the plain label replaced. With 10 modules, 4 from other designs and 3 designs,
                // this reads 10 total, 6 from this design, 4 from other designs.
                if (modulesInOtherDesigns != 0 && designCount > 1)
                {
                    // Number of modules in the other design is nonzero, so the number should appear
                    if (modulesInThisDesign == 0)
                    {
                        // Every module in the string comes from other designs, so only that count
                        // is shown.
                        stringLabel = $"{TextMessages.StringLC} {Index + 1} ({modulesInOtherDesigns} {(modulesInOtherDesigns == 1 ? "module" : "modules") + " " + (designCount > 2 ? "from other designs" : "from the other design")})";
                    }
                    else
                    {
                        stringLabel = $"{TextMessages.StringLC} {Index + 1} ({modulesInString} total modules, {modulesInThisDesign} from this design, {modulesInOtherDesigns} {(designCount > 2 ? "from other designs" : "from the other design")})";
                    }
                }
            }

            return stringLabel;
        }

        // Designates the index of this string - NOT SERIALIZED
        [XmlIgnore]
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Neither this nor Index survives XML serialization. After loading, InverterDisplayData is
        /// null and ToString gives only the plain label.
        /// </summary>
        [XmlIgnore]
        public InverterDisplayData InverterDisplayData { get; set; }
    }
}
