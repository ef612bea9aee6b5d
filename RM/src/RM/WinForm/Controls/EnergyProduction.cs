/*
 * Holds one month label with its energy amount; both values are set by the constructor and remain
 * writable afterwards.
 */
namespace RM.WinForm.Controls
{
    public class EnergyProduction
    {
        public EnergyProduction(string month, double energy)
        {
            Month = month;
            Energy = energy;
        }

        public string Month { get; set; }
        public double Energy { get; set; }
    }
}
