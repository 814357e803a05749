using UnityEngine;

/// <summary>
/// Counts the player's round (eaten mass, kills, seconds alive) and at game over turns it into XP:
/// one per ten mass, ten per kill, one per ten seconds. The player may double it on the double-XP
/// pop-up. Level n takes n * 50 XP to pass, up to level 100; the XP within the level lasts in
/// PlayerPrefs under "currentXp".
/// </summary>
public class XpManager : MonoBehaviour
{
    public static XpManager instance;

    public int maxXpLevel = 100;

    int eatenMassCount;
    int killCount;
    float survivalTime;
    int earnedXP;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        PrintXpProgressValues();
    }

    void Update()
    {
        if (GameManager.instance.gameState == GameState.InGame)
            survivalTime += Time.deltaTime;
    }

    public void ResetValuesForStart()
    {
        eatenMassCount = 0;
        killCount = 0;
        survivalTime = 0;
    }

    public void AddEatableMass()
    {
        eatenMassCount++;
    }

    public void AddKill()
    {
        killCount++;
    }

    /// <summary>Shows the round's statistics and offers doubling the XP that they earn.</summary>
    public void CalculateXPtoAdd()
    {
        GUiManager gui = GameManager.instance.guiManager;
        earnedXP = eatenMassCount / 10 + killCount * 10 + (int)survivalTime / 10;
        gui.eatenMass.text = eatenMassCount.ToString();
        gui.eatenEnemy.text = killCount.ToString();
        gui.survivalTime.text = (int)survivalTime + " s";
        gui.statisticsPopUp.SetActive(true);
        gui.SetDoubleXpPopUp(true, earnedXP);
    }

    /// <summary>
    /// The double-XP pop-up's two buttons: adds the XP, doubled or not, plays its animation, and on
    /// passing levels stores the new level before showing the level-up pop-up.
    /// </summary>
    public void AddEarnedXP(bool isDoubled)
    {
        GUiManager gui = GameManager.instance.guiManager;
        int xp = isDoubled ? earnedXP * 2 : earnedXP;
        gui.SetDoubleXpPopUp(false);
        gui.statisticsPopUp.SetActive(false);
        gui.StartCoroutine(gui.PlayEarnedXPAnim(xp.ToString()));

        int startLevel = Items.currentXpLevel;
        int level = startLevel;
        xp += PlayerPrefs.GetInt("currentXp");
        while (level < maxXpLevel && xp >= level * 50)
        {
            xp -= level * 50;
            level++;
        }
        PlayerPrefs.SetInt("currentXp", xp);
        if (level > startLevel)
        {
            Items.currentXpLevel = level;
            gui.ShowXpLevelReachedPopUp(level, level / 5 > startLevel / 5, level - startLevel);
        }
    }

    public void PrintXpProgressValues()
    {
        GUiManager gui = GameManager.instance.guiManager;
        int level = Items.currentXpLevel;
        int xp = PlayerPrefs.GetInt("currentXp");
        gui.currentXpLevelText.text = level.ToString();
        gui.nextXpLevelText.text = Mathf.Clamp(level + 1, 1, maxXpLevel).ToString();
        gui.currentInterXpText.text = xp + " / " + level * 50;
        gui.currentInterXpProgresImage.fillAmount = Mathf.Clamp(xp / (level * 50f), 0f, 1f);
    }
}
