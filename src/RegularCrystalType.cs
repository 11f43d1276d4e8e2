/*
 * Index of each prize crystal in ChestPanelController.Crystals, left to right, so that one prize
 * sits in the middle (Drill) and two or three are spread evenly around it.
 */
public enum RegularCrystalType
{
    Arrow,
    Star,
    Drill,
    Bolt,
    Key,
}
