/*
 * Equipment for a design without a target layout, kept as plain counts of modules and inverters
 * plus one panel template and one inverter template. The inverter list is built either from the
 * first multi-design inverter registered with the report or as InverterCount clones of the
 * template. The reclassify methods move the inverter between this template and the report's
 * multi-design collection, flagging its display data to match. Clone rebuilds the Guid list and
 * both templates so the copy does not share them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BrinoTra.EquipmentLists;
using BrinoTra.Plugin.Types;

namespace BradaVik {
	[Serializable]
	public class EquipmentCollNoTarget : BaseEquipment, ICloneable {
		public EquipmentCollNoTarget() {
		}

		public EquipmentCollNoTarget(EquipmentCollection equipment) : base(equipment) {
			// Example: one inherited multi-design Guid and three inverters in the collection give
			// an InverterCount of 4.
			ModuleCount = equipment.PanelCollection.Count;
			InverterCount = _multiDesignInverters.Count;
			InverterCount += equipment.InverterCollection.Count;
		}

		public override int GetModuleCount() {
			return ModuleCount;
		}

		public int ModuleCount { get; set; }

		public override int GetInverterCount() {
			return InverterCount;
		}

		public int InverterCount { get; set; }

		[XmlIgnore]
		public override List<InverterCharacteristics> AllInverters {
			get {
				List<InverterCharacteristics> inverters = new List<InverterCharacteristics>();
				InverterCharacteristics inverter = null;
				// Only the first multi-design Guid is looked up; when found, the list holds that
				// single clone flagged as multi-design, whatever InverterCount says.
				if (_multiDesignInverters.Count > 0) {
					Guid inverterGuid = _multiDesignInverters[0];
					inverter = _roofReport.GetMultiDesignInverter(inverterGuid);
					if (inverter != null) {
						if (inverter.InverterDisplayData == null) {
							inverter.InverterDisplayData = new InverterDisplayData();
						}
						inverter.InverterDisplayData.MultiDesignInverter = true;
						inverters.Add((InverterCharacteristics)inverter.Clone());
					}
				}

				// Fallback when no multi-design inverter is resolved: an InverterCount of 3 gives
				// three clones of the template, and 0 gives an empty list.
				if (inverter == null && InverterCount > 0) {
					inverter = InverterTemplate;
					for (int i = 0; i < InverterCount; i++) {
						inverters.Add((InverterCharacteristics)inverter.Clone());
					}
				}

				return inverters;
			}
		}

		[XmlIgnore]
		public override List<PanelCharacteristics> PanelCollection { get { return new List<PanelCharacteristics>(); } set { } }

		public override int ModuleCountForPVWattCalculation() {
			return ModuleCount;
		}

		public override void ReclassifyInverterAsSingleDesign(InverterCharacteristics inverter) {
			// Drains the Guid list from the front; each inverter the report still knows is
			// unflagged and becomes the template, so the last one found wins.
			while (_multiDesignInverters.Count > 0) {
				inverter = RoofReport.GetMultiDesignInverter(_multiDesignInverters[0]);
				if (inverter != null) {
					if (inverter.InverterDisplayData == null) {
						inverter.InverterDisplayData = new InverterDisplayData();
					}
					inverter.InverterDisplayData.MultiDesignInverter = false;
					_multiDesignInverters.RemoveAt(0);
					InverterTemplate = inverter;
				}
				else {
					_multiDesignInverters.RemoveAt(0);
				}
			}
			_roofReport.ReclassifySingleMultiDesignInverters();
		}

		public override void ReclassifyInverterAsMultiDesign(Guid inverterGuid) {
			// InverterTemplate returns a new clone on each read, so the Guid is set on this local
			// copy, the one registered with the report; the stored template keeps its empty Guid.
			InverterCharacteristics inverter = InverterTemplate;
			// A template without a Guid takes the given one, or a fresh one if that is also empty;
			// a template that has a Guid keeps it and the argument is replaced.
			if (inverter.Guid == Guid.Empty) {
				if (inverterGuid == Guid.Empty) {
					inverterGuid = Guid.NewGuid();
				}
				inverter.Guid = inverterGuid;
			} else {
				inverterGuid = inverter.Guid;
			}

			if (inverter != null && !_multiDesignInverters.Contains(inverterGuid)) {
				_multiDesignInverters.Add(inverterGuid);
				if (inverter.InverterDisplayData == null) {
					inverter.InverterDisplayData = new InverterDisplayData();
				}
				inverter.InverterDisplayData.MultiDesignInverter = true;
				_roofReport.MultiDesignInverters[inverterGuid] = inverter;
			}
			_roofReport.IsDirty = true;
		}

		/// <summary>
		/// Any multi-design inverter means this design has no single-design one.
		/// </summary>
		public override bool HasSingleDesignInverter(Guid inverterGuid) {
			if (MultiDesignInverters.Count > 0) {
				return false;
			}

			return InverterTemplate.Guid == inverterGuid;
		}

		public void SetModuleCharacteristics(PanelCharacteristics newModule) {
			PanelTemplate = (PanelCharacteristics)newModule.Clone();
		}

		string _pvOptimizerName;
		public override string PVOptimizerName {
			get { return _pvOptimizerName; }
			set {
				_pvOptimizerName = value;
				// Keeps the design's mismatch loss in step with the optimizer choice; with no
				// RoofDesign attached nothing is updated.
				RoofDesign?.SystemLosses.UpdateMismatch(this);
			}
		}

		public void ChangeInverterNames(string manufacturer, string model) {
			// Renames every entry in the report's multi-design collection, not only this design's,
			// plus the stored template if one exists.
			foreach (KeyValuePair<Guid, InverterCharacteristics> miGuid in _roofReport.MultiDesignInverters) {
				miGuid.Value.Manufacturer = manufacturer;
				miGuid.Value.Model= model;
			}
			if (_inverterTemplate != null) {
				_inverterTemplate.Manufacturer = manufacturer;
				_inverterTemplate.Model = model;
			}
		}

		public void ChangeModuleNames(string manufacturer, string model) {
			if (_panelTemplate != null) {
				_panelTemplate.Manufacturer = manufacturer;
				_panelTemplate.Model = model;
			}
		}

		[XmlIgnore] public override bool UsePVOptimizer => !string.IsNullOrWhiteSpace(PVOptimizerName);

		[XmlIgnore] public override bool UseMicroinverter {
			get {
				// Reads the field directly; no template set or read yet means false.
				if (_inverterTemplate != null && _inverterTemplate.IsMicroinverter) {
					return true;
				}
				return false;
			}
		}

		[XmlIgnore] public static bool IsSingleInverterType => true;

		[XmlIgnore] public static bool IsSingleModuleType => true;

		/// <summary>
		/// False when no template is stored; otherwise true only if the manufacturer and model pair
		/// is found in the equipment lists.
		/// </summary>
		[XmlIgnore] public bool IsCsiInverter => _inverterTemplate != null && EquipmentLists.GetInverterModel(_inverterTemplate.Manufacturer, _inverterTemplate.Model) != null;

		[XmlIgnore] public bool IsCsiModule => _panelTemplate != null && EquipmentLists.GetPanelModel(_panelTemplate.Manufacturer, _panelTemplate.Model) != null;

		public object Clone() {
			// MemberwiseClone shares the multi-design list with the source; the list and the
			// templates are rebuilt below.
			EquipmentCollNoTarget temp = (EquipmentCollNoTarget)MemberwiseClone();
			return DeepCopy(temp);
		}

		EquipmentCollNoTarget DeepCopy(EquipmentCollNoTarget equipment) {
			// copy singles
			equipment._multiDesignInverters = new List<Guid>(_multiDesignInverters);
			// Reading the templates on the source fills in its defaults if unset, and the inverter
			// getter hands over a clone.
			equipment.PanelTemplate = PanelTemplate;
			equipment.InverterTemplate = InverterTemplate;

			// value types are automatically deep copied.
			return equipment;
		}
	}
}
