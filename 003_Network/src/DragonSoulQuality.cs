/// <summary>
/// Quality grades from D (1) up to S (5), with None at 0.
/// </summary>
public enum DragonSoulQuality
{
    DragonSoulQuality_None = 0,
    DragonSoulQuality_D = 1,
    DragonSoulQuality_C = 2,
    DragonSoulQuality_B = 3,
    DragonSoulQuality_A = 4,
    DragonSoulQuality_S = 5,
}
