/*
 * Captures the no-target equipment's module count when calculation thread data is built for a roof
 * design.
 */
namespace BradaVik {
	public class CalculationThreadDataNonTarget : CalculationThreadData {
		public CalculationThreadDataNonTarget(int roofDesignIndex, RoofDesign roofDesign) : base(roofDesignIndex, roofDesign) {
			ModuleCount = roofDesign.EquipmentCollNoTarget.ModuleCount;
		}

		public int ModuleCount { get; set; }
	}
}
