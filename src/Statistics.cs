/*
 * Holds one set of game counters. Init zeroes them and AddTo merges one set into another; Equip
 * reads these counters from both WaveSpawner_SC.LocalStats and GameStats.
 */
using UnityEngine;

public class Statistics
{
    public int Kills;
    public int TrapKills;
    public int ComboNumber;
    public int MaxCombo;
    public int MaxMultiplier;
    public int CoinsGot;
    public int Headshots;
    public int Frags;
    public int FreedBalloons;
    public int BlownBalloons;
    public int Nukes;
    public int Bosses;
    public int Partite;
    public int LevelBonusesNum;
    public int[] LevelBonuses;

    public Statistics() {  }

    public void Init()
    {
        Kills = 0; TrapKills = 0; ComboNumber = 0; MaxCombo = 0;
        MaxMultiplier = 0; CoinsGot = 0; Headshots = 0; Frags = 0;
        FreedBalloons = 0; BlownBalloons = 0; Nukes = 0;
        Bosses = 0; Partite = 0; LevelBonusesNum = 0;
        // One slot per world, matching indices 0 to 2 read by Equip.CheckLevelBonuses.
        LevelBonuses = new int[Equip.WorldsNum];
    }

    /// <summary>
    /// Adds each count into st and keeps the larger MaxCombo and MaxMultiplier. Partite,
    /// LevelBonusesNum and LevelBonuses in st are left unchanged.
    /// </summary>
    public void AddTo(Statistics st)
    {
        st.Kills += Kills; st.TrapKills += TrapKills;
        st.ComboNumber += ComboNumber; st.MaxCombo = Mathf.Max(MaxCombo, st.MaxCombo);
        st.MaxMultiplier = Mathf.Max(MaxMultiplier, st.MaxMultiplier);
        st.CoinsGot += CoinsGot; st.Headshots += Headshots; st.Frags += Frags;
        st.FreedBalloons += FreedBalloons; st.BlownBalloons += BlownBalloons; st.Nukes += Nukes;
        st.Bosses += Bosses;
    }
}
