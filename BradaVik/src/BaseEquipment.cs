/*
 * Abstract base for a roof design's equipment. It keeps one panel template, one inverter template,
 * a list of multi-design inverter Guids and links to the report and design. Subclasses supply the
 * counts, the inverter lists and the moves between single-design and multi-design inverters. Both
 * templates fall back to library defaults when unset. The copy constructor takes over the report
 * link, the templates and the very same Guid list as its source.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BrinoTra.EquipmentLists;
using BrinoTra.Plugin.Types;

namespace BradaVik {
	[Serializable]
	public abstract class BaseEquipment : IOptimizer {
		protected RoofReport _roofReport;
		protected PanelCharacteristics _panelTemplate;
		protected InverterCharacteristics _inverterTemplate;
		protected List<Guid> _multiDesignInverters = new List<Guid>();

		protected BaseEquipment() {
		}

		protected BaseEquipment(BaseEquipment equipment) {
			if (equipment != null) {
				// The list instance itself is assigned, so this object and the source share one
				// Guid list.
				_multiDesignInverters = equipment._multiDesignInverters;
				_roofReport = equipment.RoofReport;
				PanelTemplate = equipment.PanelTemplate;
				InverterTemplate = equipment.InverterTemplate;
			}
		}

		/// <summary>
		/// Reads return a clone, so changing the result does not alter the stored template; null
		/// assignments are ignored.
		/// </summary>
		public InverterCharacteristics InverterTemplate {
			get {
				if (_inverterTemplate == null) {
					_inverterTemplate = InverterCharacteristics.DefaultInverter;
				}

				return (InverterCharacteristics)_inverterTemplate.Clone();
			}
			set {
				if (value != null) {
					_inverterTemplate = InverterCharacteristics.MakeTemplate(value);
				}
			}
		}

		/// <summary>
		/// Unlike InverterTemplate, reads return the stored object itself, so edits to it change
		/// this template.
		/// </summary>
		public PanelCharacteristics PanelTemplate {
			get {
				if (_panelTemplate == null) {
					_panelTemplate = PanelCharacteristics.DefaultModule;
				}
				return _panelTemplate;
			}
			set {
				if (value != null) {
					_panelTemplate = PanelCharacteristics.MakeTemplate(value);
				}
			}
		}

		public ModuleType ModuleType { get; set; }

		public List<Guid> MultiDesignInverters {
			get { return _multiDesignInverters; }
			// Clears and refills the existing list so anything holding a reference to it sees the
			// new contents.
			set {
				_multiDesignInverters.Clear();
				// make sure the multi design inverters have no duplicates
				if (value != null) {
					// Example: assigning {A, B, A} leaves {A, B}, and assigning null leaves the
					// list empty.
					foreach (Guid inverterGuid in value) {
						if (!_multiDesignInverters.Contains(inverterGuid)) {
							_multiDesignInverters.Add(inverterGuid);
						}
					}
				}
			}
		}

		[XmlIgnore]
		public RoofReport RoofReport { get { return _roofReport; } set { _roofReport = value; } }

		[XmlIgnore]
		public RoofDesign RoofDesign { get; set; }

		public abstract int GetModuleCount();
		public abstract int GetInverterCount();
		public abstract bool UseMicroinverter { get; }
		public abstract bool UsePVOptimizer { get; }

		public abstract string PVOptimizerName { get; set; }

		[XmlIgnore()]
		public abstract List<InverterCharacteristics> AllInverters { get; }
		public abstract List<PanelCharacteristics> PanelCollection { get; set; }

		public abstract bool HasSingleDesignInverter(Guid inverterGuid);
		public abstract void ReclassifyInverterAsMultiDesign(Guid inverterGuid);
		public abstract void ReclassifyInverterAsSingleDesign(InverterCharacteristics inverter);
		public abstract int ModuleCountForPVWattCalculation();
	}
}
