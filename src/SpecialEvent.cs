/// <summary>
/// Seasonal event an avatar belongs to; None is always available.
/// </summary>
public enum SpecialEvent
{
    None,
    Christmas,
    StValentin
}
