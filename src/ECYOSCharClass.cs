/// <summary>
/// Knight is 1 and the next seven count up to Djinni at 8; Dervish is 9 and Bazooker 10.
/// </summary>
enum ECYOSCharClass
{
    eCCC_Knight = 1,
    eCCC_Archer,
    eCCC_Gunslinger,
    eCCC_Ninja,
    eCCC_Brawler,
    eCCC_Barbarian,
    eCCC_Wizard,
    eCCC_Djinni,
    eCCC_Bazooker = 10,
    eCCC_Dervish = 9,
}
