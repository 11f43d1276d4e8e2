/*
 * Builds one day's chest schedule by shuffling the six chests of ChestDistribution (one gold, two
 * silver, three bronze) into three periods of two chests each. SenseiChestOpened tracks the day's
 * character chest.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewards
{    
    public GameChest[][] Schedule;
    public bool SenseiChestOpened;

    GameChestType[] ChestDistribution = { GameChestType.Gold, GameChestType.Silver, GameChestType.Silver, GameChestType.Bronze, GameChestType.Bronze, GameChestType.Bronze };
    public DailyRewards()
    {
        List<int> FullList = new List<int>();
        for (int i = 0; i < 6; ++i)
        {
            FullList.Add(i);
        }
        List<int> RandomSchedule = new List<int>();
        // Each pass draws and removes a random remaining index, so RandomSchedule ends as 0 to 5
        // in random order with no repeats.
        while (FullList.Count > 0)
        {
            int nextIndex = Random.Range(0, FullList.Count);
            RandomSchedule.Add(FullList[nextIndex]);
            FullList.RemoveAt(nextIndex);
        }
        

        Schedule = new GameChest[3][]; //2 chests per period
        for (int i=0; i < 3; ++i)
        {
            Schedule[i] = new GameChest[2];
        }

        for(int i=0; i < 6; ++i)
        {
            // Slot i goes to period i/2, position i%2: for example, i = 3 lands in period 1 as its
            // second chest.
            Schedule [i/2][i%2] = new GameChest(ChestDistribution[RandomSchedule[i]]);
        }

    }
	
}
