namespace BrinoTra.EquipmentLists
{
    /// <summary>
    /// Whether EquipmentLists.FindFuzzyMatchInList lets Double Metaphone vote as its fourth
    /// measure. Model codes are matched with it disabled, because they are not spoken words.
    /// </summary>
    public enum MatchFlag
    {
        EnableMetaphone,
        DisableMetaphone
    }
}
