/*
 * How rare a part is, from the most common up.
 */
public enum PartRarity
{
    Common,
    Rare,
    Epic,
    Ultimate,
}
