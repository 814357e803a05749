using UnityEngine;

/// <summary>
/// The player's lasting values, kept in PlayerPrefs under their own names so they last between
/// runs, and IDs, the counter that numbers the rivals.
/// </summary>
public static class Items
{
    public static int IDs;

    /// <summary>Setting it also shows the count in GUiManager.coinCountTxt.</summary>
    public static int coinCountPlayerHas
    {
        get { return PlayerPrefs.GetInt("coinCountPlayerHas"); }
        set
        {
            PlayerPrefs.SetInt("coinCountPlayerHas", value);
            GameManager.instance.guiManager.coinCountTxt.text = value.ToString();
        }
    }

    public static int bestScore
    {
        get { return PlayerPrefs.GetInt("bestScore"); }
        set { PlayerPrefs.SetInt("bestScore", value); }
    }

    /// <summary>Starts at level 1.</summary>
    public static int currentXpLevel
    {
        get { return PlayerPrefs.GetInt("currentXpLevel", 1); }
        set { PlayerPrefs.SetInt("currentXpLevel", value); }
    }

    public static int doubleGrowBoosterYouHave
    {
        get { return PlayerPrefs.GetInt("doubleGrowBoosterYouHave"); }
        set { PlayerPrefs.SetInt("doubleGrowBoosterYouHave", value); }
    }

    public static int ghostBoosterYouHave
    {
        get { return PlayerPrefs.GetInt("ghostBoosterYouHave"); }
        set { PlayerPrefs.SetInt("ghostBoosterYouHave", value); }
    }
}
