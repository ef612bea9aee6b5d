/*
 * Names the two ways a data point can be placed: added or inserted.
 */
namespace BrinoTra.Controls
{
    public enum DataPointMode
    {
        Add,
        Insert,        
    }
}
