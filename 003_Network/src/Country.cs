/// <summary>
/// Country and camp ids: the real entries run 0 to 22, Country_Num (23) counts them, and
/// Country_MapDefaultCamp at 100 lies outside that count, so an array sized by Country_Num cannot
/// be indexed with it.
/// </summary>
public enum Country
{
    Country_ZhiShen = 0,
    Country_XiShenShi = 1,
    Country_Animal = 2,
    Country_FaShen = 3,
    Country_BanRenMa = 4,
    Country_MuShen = 5,
    Country_YeMo = 6,
    Country_GuangHuiYiHui = 7,
    Country_AnYingYiHui = 8,
    Country_YuLiu1 = 9,
    Country_YuLiu2 = 10,
    Country_YuLiu3 = 11,
    Country_YuLiu4 = 12,
    Country_YuLiu5 = 13,
    Country_YuLiu6 = 14,
    Country_YuLiu7 = 15,
    Country_YuLiu8 = 16,
    Country_YuLiu9 = 17,
    Country_DefaultNpc = 18,
    Country_DefaultMonster = 19,
    Country_Neutral = 20,
    Country_Empire = 21,
    Country_Union = 22,
    Country_Num = 23,
    Country_MapDefaultCamp = 100,
}
