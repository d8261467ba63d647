/// <summary>
/// Camp ids listed out of numeric order; AUTO_CAMP uses 21, the same number as Country_Empire.
/// </summary>
public enum CountryCampType
{
    AUTO_CAMP = 21,
    FB1_CAMP = 9,
    FB2_CAMP = 10,
    CHAOS_CAMP = 13,
    MAX_CAMP = 14,
}
