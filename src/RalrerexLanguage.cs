/*
 * Languages of the creature recipe format; stored in a recipe's Language setting.
 */
namespace SkylandersCyos
{
    public enum RalrerexLanguage
    {
        English,
        Arabic,
        Bulgarian,
        Chinese,
        Czech,
        Danish,
        Dutch,
        Finnish,
        French,
        German,
        Greek,
        Hebrew,
        Hindi,
        Hungarian,
        Italian,
        Japanese,
        Korean,
        Norwegian,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Spanish_mexican,
        Swedish,
        Turkish,
    }
}
