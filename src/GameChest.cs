/*
 * One chest of a given type with an opened flag. UnlockChest draws distinct parts from
 * UnlocksManager's random unlock pool, weighted by rarity, then unlocks them, marks the chest
 * opened and saves GameManager state. A platinum chest's Opened reads the daily character flag
 * instead of its own field.
 */
using UnityEngine;
using System.Collections.Generic; 

public class GameChest
{
    private bool m_Opened;
    public GameChestType Type;

    public GameChest(GameChestType type)
    {
        Type = type;
    }

    public bool Opened
    {

        get 
        {
            // Setting Opened on a platinum chest changes only m_Opened, not the value this getter
            // returns.
            if (Type == GameChestType.Platinum)//special logic for platinumfree chest
            {
                return GameManager.Instance.DailyRewards.SenseiChestOpened; 
            }
            return m_Opened;
        }
        set { m_Opened = value; }
    }   

    public List<Part> UnlockChest ()
    {
        List<Part> returnList = new List<Part> ();

        List<Part> partsAvailable = UnlocksManager.Instance.GetAllRandomUnlockParts();

        // Sets the number of parts by type: bronze 3, silver 4, gold 5 and any other type 1. The
        // number is then capped by the parts available, so an empty pool gives an empty list.
        int numColors = 1;
        switch (Type)
        {
            case GameChestType.Bronze:
                numColors = 3;
                break;
            case GameChestType.Silver:
                numColors = 4;
                break;
            case GameChestType.Gold:
                numColors = 5;
                break;
            default:
                numColors = 1;
                break;
        }
        numColors = Mathf.Min (numColors, partsAvailable.Count);
        for (int i=0; i < numColors; ++i)
        {
            // Each pick rebuilds a list holding every remaining part as many times as its rarity
            // weight. With one common, one rare and one epic part the list has 4 + 3 + 2 = 9
            // entries, so the common part comes up with chance 4/9.
            List<Part> weighedList = new List<Part> ();
            foreach (Part p in partsAvailable)
            {
                int weight = 1;

                switch (p.PartRarity)
                {
                    case PartRarity.Common:
                        weight = 4;
                        break;
                    case PartRarity.Rare:
                        weight = 3;
                        break;
                    case PartRarity.Epic:
                        weight = 2;
                        break;
                    default:
                        weight = 1;
                        break;
                }

                for (int j=0; j < weight; ++j)
                {
                    weighedList.Add(p);
                }
            }
            int unlockIndex = Random.Range (0, weighedList.Count);

            Part partRoll = weighedList [unlockIndex];

            returnList.Add (partRoll);

            // Removing the pick stops later draws from repeating a part.
            partsAvailable.Remove (partRoll);
      
        }
        foreach(Part p in returnList)
        {
            UnlocksManager.Instance.UnlockPart(p._id); } 
        Opened = true;
        GameManager.Instance.SaveGameManager();
        return returnList;
    }

}
