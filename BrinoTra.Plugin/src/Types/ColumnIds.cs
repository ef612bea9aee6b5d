/*
 * Fixed GUID identifiers for five energy, cost-savings and efficiency columns. Each one is parsed
 * once when the static class is first used and is shared read-only by every caller.
 */
using System;

namespace BrinoTra.Plugin.Types
{
    public static class ColumnIds
    {
        public static readonly Guid ActualACEnergyColumnId = Guid.Parse("{162c21c8-a648-40cf-a301-4c05c600c885}");
        public static readonly Guid ActualPVCostSavingsColumnId = Guid.Parse("{02504b11-d9e2-43fc-89ec-2473269dabdd}");
        public static readonly Guid ActualUnshadedACEnergyColumnId = Guid.Parse("{239f5908-8e84-4a0f-addc-78a9f08dd018}");
        public static readonly Guid IdealACEnergyColumnId = Guid.Parse("{6e66f303-1acb-48bc-8096-e7443046d1a0}");
        public static readonly Guid ACEnergyEfficiencyColumnId = Guid.Parse("{65f97d66-3933-4eef-9ea2-98164e62a6e8}");
    }
}
