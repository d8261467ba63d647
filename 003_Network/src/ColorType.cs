/// <summary>
/// Nineteen named colour codes from None (0) to Brown (18), each value distinct and with no gaps.
/// </summary>
public enum ColorType
{
    None = 0,
    Gray = 1,
    Red = 2,
    White = 3,
    Green = 4,
    Ondine = 5,
    Orange = 6,
    Blue = 7,
    Purple = 8,
    DarkGolden = 9,
    Cyan = 10,
    DarkBrown = 11,
    DarkRed = 12,
    FaintYellow = 13,
    DarkYellow = 14,
    Magenta = 15,
    Yellow = 16,
    Pink = 17,
    Brown = 18,
}
