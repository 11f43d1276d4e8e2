/*
 * Index in ChestPanelController.Crystals of the crystal that shows a platinum chest's one special
 * character: the middle one, as for a single regular prize.
 */
public enum SenseiCrystalType
{
    Bardi = RegularCrystalType.Drill,
}
