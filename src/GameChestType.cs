//GameChestType.cs

public enum GameChestType
{
    /// <summary>
    /// Implicit values run from Bronze 0 to Platinum 3, so default(GameChestType) is Bronze.
    /// </summary>
    Bronze,
    Silver,
    Gold,
    Platinum
}
