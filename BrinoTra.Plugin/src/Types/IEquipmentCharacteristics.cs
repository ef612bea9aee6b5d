/*
 * Identifies a piece of equipment by manufacturer and model, each as a name and an integer id.
 */
namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Base component interface.
    /// </summary>
    public interface IEquipmentCharacteristics
    {
        string Manufacturer { get; }
        string Model { get; }
        int ManufacturerId { get; }
        int ModelId { get; }
        bool HasValidName { get; }
    }
}
