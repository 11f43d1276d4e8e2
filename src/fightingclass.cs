/// <summary>
/// Ten classes numbered 1 to 10; ViewportPosition treats default 0 as none.
/// </summary>
public enum FightingClass
{
    Sword = 1,
    Archer = 2,
    Pistol = 3,
    Thrown = 4,
    Fist = 5,
    Club = 6,
    Mage = 7,
    Blades = 8,
    Doubler = 9,
    Bazooka = 10
}
