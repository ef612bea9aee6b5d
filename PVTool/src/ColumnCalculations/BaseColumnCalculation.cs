/*
 * Abstract base that every column derives from, giving each the PV and CSI report types its
 * descriptor declares.
 */
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    public abstract class BaseColumnCalculation
    {
        public abstract void ClearData();
        public abstract PluginColumnData PluginColumnData();

        protected readonly string[] reportTypes = new[] { "PV", "CSI" };
    }
}
