/// <summary>
/// Ten elements numbered 1 to 10, so default 0 names none.
/// </summary>
public enum ElementClass
{
    Earth = 1,
    Water = 2,
    Air = 3,
    Fire = 4,
    Life = 5,
    Undead = 6,
    Magic = 7,
    Tech = 8,
    Light = 9,
    Dark = 10
}
