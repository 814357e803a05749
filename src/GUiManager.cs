/*
 * Holds the scene's UI references and switches panels between the main menu and the in-game view.
 * It shows XP and level-up popups and buys and spends boosters. Coin, booster and score counts
 * live in static Items fields; this class reads and changes them and refreshes the buy buttons
 * after each change. GameManager calls SetStartGameUI and SetEndGameUI around a match, and the
 * level-up popup pays its coin reward when it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUiManager : MonoBehaviour {

    public GameObject mainMenuPanel;

    public GameObject InGameMenuPanel;

    public GameObject videoButton;

    public GameObject loadingPanel;

    public GameObject coinInterface;

    public GameObject earndCoinPopUp;

    public GameObject coinBuyPanel;

    public GameObject noCoin;

    public Text scoreInGameTxt;

    public Text maxScoreInGameTxt;

    public Text higheScoreEndGameTxt;

    public Text coinCountTxt;

    public GameObject statisticsPopUp;

    public Text eatenMass;

    public Text eatenEnemy;

    public Text survivalTime;

	public Text yourScore;

	public GameObject doubleXpPopup;

	public GameObject earnedXpAnimGo;

    public Text earnedXPTxtOnDoublePopup;

    public Text yesDoubleXpTxt;

    public Text noDoubleXpTxt;

	public Text currentInterXpText;

	public Text nextXpLevelText;

	public Text currentXpLevelText;

	public Text earnedXpAnimText;

	public Image currentInterXpProgresImage;

	public GameObject xpLevelStarImage;

	public GameObject nextSkinGos;

	public GameObject closeBtnLevelReached;

	public GameObject popUpxpLevelReached;

	public Image earnedSkinImage;

	public Image newxtXpSkinImage;

	public Text reachedXpLevelText;

	public Text rewordForNewXpLevelText;

	public Text nextXPSkinText;

	public List<Image> newSkinProgresImages;

	public Color newSkinProgresActiveColor;

	public Color newSkinProgresPassiveColor;

	public ParticleSystem coinParticleNewXpLevel;

	public ParticleSystem coinParticleEarndVideo;

	public Image kuyrukUI;

	public Image govdeUI;
	
	public Image kafaUI;

	public Image ghostBoosterTimeImage;

	public Image growBoosterTimeImage;
	
	public Image magnetBoosterTimeImage;

	public GameObject ghostBuyBtn;

	public GameObject growBuyBtn;

	public AudioSource eatAudio;

    /// <summary>
    /// The loading panel shows at launch and is hidden three seconds later through Invoke, which
    /// finds CloseLoadingPanel by its name string.
    /// </summary>
    void Start()
    {
		SetBoostersBtn();
		earndCoinPopUp.SetActive(false);
        doubleXpPopup.SetActive(false);
        statisticsPopUp.SetActive(false);
        loadingPanel.SetActive(true);
        higheScoreEndGameTxt.text = Items.bestScore.ToString();
        mainMenuPanel.SetActive(true);
        coinInterface.SetActive(SkinManager.instance.useSkinManager);
        Items.coinCountPlayerHas = Items.coinCountPlayerHas;
        InGameMenuPanel.SetActive(false);
        Invoke("CloseLoadingPanel", 3f);
    }

    /// <summary>
    /// Booster timer fills are zeroed and their parents hidden, so no timer from a previous match
    /// appears at the start.
    /// </summary>
    public void SetStartGameUI()
    {
		magnetBoosterTimeImage.fillAmount = ghostBoosterTimeImage.fillAmount = growBoosterTimeImage.fillAmount = 0;
        magnetBoosterTimeImage.transform.parent.gameObject.SetActive(false);
        ghostBoosterTimeImage.transform.parent.gameObject.SetActive(false);
        growBoosterTimeImage.transform.parent.gameObject.SetActive(false);
        coinInterface.SetActive(false);
        mainMenuPanel.SetActive(false);
		InGameMenuPanel.SetActive(true);
    }
	public void SetEndGameUI()
	{
		coinInterface.SetActive(SkinManager.instance.useSkinManager);
		mainMenuPanel.SetActive(true);
		InGameMenuPanel.SetActive(false);
	}

    public void SetVideoButton(bool isOpen)
    {
        if(videoButton != null)
        videoButton.SetActive(isOpen);
    }

    public void OpenFace()
    {
        Application.OpenURL("https://www.facebook.com/example-game-page/");
    }

    void CloseLoadingPanel()
    {
        loadingPanel.SetActive(false);
    }

    /// <summary>
    /// Closing returns before any text is touched. When open, the yes option shows double: earnedXP
    /// 40 shows "+40 XP", "+80" and "+40".
    /// </summary>
    public void SetDoubleXpPopUp(bool open, int earnedXP = 0)
    {
        doubleXpPopup.SetActive(open);
        if (!open)
        {
            return;
        }
        earnedXPTxtOnDoublePopup.text = "+" + earnedXP.ToString() + " XP";
        yesDoubleXpTxt.text = "+" + (earnedXP * 2).ToString();
        noDoubleXpTxt.text = "+" + earnedXP.ToString();
    }

	/// <summary>
	/// Scales the badge in over 0.4 s and waits 1 s. It then flies toward the next-level label (one
	/// unit lower) while shrinking to 0.6. After 1.2 s it refreshes the XP values through XpManager
	/// and hides the badge 1.5 s later, about 3.7 s in all.
	/// </summary>
	public IEnumerator PlayEarnedXPAnim(string earnedXP)
	{
		earnedXpAnimGo.transform.localScale = Vector3.zero;
		earnedXpAnimGo.transform.localPosition = Vector3.zero;
		earnedXpAnimText.text = "+ " + earnedXP + " XP";
		earnedXpAnimGo.SetActive(true);
		iTween.ScaleTo(earnedXpAnimGo, Vector3.one, 0.4f);
		yield return new WaitForSeconds(1f);
		iTween.MoveTo(earnedXpAnimGo, nextXpLevelText.transform.parent.position + (new Vector3(0, -1f, 0)), 1);
		iTween.ScaleTo(earnedXpAnimGo, new Vector3(.6f,.6f,.6f), 1);
		yield return new WaitForSeconds(1.2f);
		XpManager.instance.PrintXpProgressValues();
		yield return new WaitForSeconds(1.5f);
		earnedXpAnimGo.SetActive(false);
	}

	/// <summary>
	/// Pays 25 coins times the level being left for each level gained: reaching 7 with
	/// increaseLevelCount 2 adds 5×25 + 6×25 = 275. The total is added to Items here, so every call
	/// pays again.
	/// </summary>
	public void ShowXpLevelReachedPopUp(int reachedXpLevel, bool withNewSkin, int increaseLevelCount = 1)
	{
		xpLevelStarImage.SetActive(!withNewSkin);
		earnedSkinImage.gameObject.SetActive(withNewSkin);
		reachedXpLevelText.text = reachedXpLevel.ToString();
		Debug.Log(reachedXpLevel + " " + increaseLevelCount);
		int rewordCoinCount = 0;
		for(int i = 0; i < increaseLevelCount; i++)
		{
			rewordCoinCount += ((reachedXpLevel - increaseLevelCount + i) * 25);
		}
		rewordForNewXpLevelText.text = rewordCoinCount.ToString();
		Items.coinCountPlayerHas += rewordCoinCount;
		// Skins come every five levels. Reaching 7 shows 10 as the next skin level and lights 2 of
		// the 5 progress pips (7 % 5).
		nextXPSkinText.text = ((reachedXpLevel / 5 + 1) * 5).ToString();
		int remainderCount = reachedXpLevel % 5;
		for(int i = 0; i < 5; i++)
		{
			if(i < remainderCount)
			{
				newSkinProgresImages[i].color = newSkinProgresActiveColor;
			}
			else
			{
				newSkinProgresImages[i].color = newSkinProgresPassiveColor;
			}
		}
		if (Items.currentXpLevel / 5 < SkinManager.instance.skinsVeteran.Count)
			newxtXpSkinImage.sprite = SkinManager.instance.skinsVeteran[reachedXpLevel/ 5].Kafa;
		// The earned skin is the veteran skin for the tier just completed; reaching 10 uses index
		// (10/5) - 1 = 1.
		if (withNewSkin)
			earnedSkinImage.sprite = SkinManager.instance.skinsVeteran[(reachedXpLevel/5) - 1].Kafa;
		// At level 100 and above, the next-skin preview is hidden.
		if (reachedXpLevel >= 100)
		{
			nextSkinGos.SetActive(false);
		}
		// The close button stays hidden until PlayCoinParticle runs one second later through
		// Invoke by name.
		closeBtnLevelReached.SetActive(false);
		popUpxpLevelReached.SetActive(true);
		Invoke("PlayCoinParticle", 1f);
	}

	void PlayCoinParticle()
	{
		coinParticleNewXpLevel.Play();
		closeBtnLevelReached.SetActive(true);
	}

	public void SetSkinButtonUI(Skin skin)
    {
		kafaUI.sprite = skin.Kafa;
		govdeUI.sprite = skin.Govde;
		kuyrukUI.sprite = skin.Govde;
    }

    /// <summary>
    /// A rewarded video grants 25 coins and plays the coin burst.
    /// </summary>
    public void AfterEarnCoinWithVideo()
    {
        earndCoinPopUp.SetActive(true);
        coinParticleEarndVideo.Play();
        Items.coinCountPlayerHas = Items.coinCountPlayerHas + 25; 
    }

    public void PlayEatAudio()
    {
        eatAudio.Play();
    }

	/// <summary>
	/// Works only during InGame, with at least one booster owned and none already active. It spends
	/// one booster and refreshes the buy buttons.
	/// </summary>
	public void UseDoubleGrowBooster()
	{
		if(Items.doubleGrowBoosterYouHave <= 0 || GameManager.instance.gameState != GameState.InGame)
		{
			return;
		}
		if (GameManager.instance.myPlayer.isUsingDoubleGrowBooster)
		{
			return;
		}
		GameManager.instance.myPlayer.UseDoubleGrowBooster();
		Items.doubleGrowBoosterYouHave--;
		SetBoostersBtn();
	}

	/// <summary>
	/// Same guards and order as UseDoubleGrowBooster, applied to the ghost booster.
	/// </summary>
	public void UseGhostBooster()
	{
		if (Items.ghostBoosterYouHave <= 0 || GameManager.instance.gameState != GameState.InGame)
		{
			return;
		}
		if (GameManager.instance.myPlayer.isUsingGhostBooster)
		{
			return;
		}
		GameManager.instance.myPlayer.UseGhostBooster();
		Items.ghostBoosterYouHave--;
		SetBoostersBtn();
	}

	/// <summary>
	/// Costs 50 coins; with fewer coins it opens the coin purchase panel instead.
	/// </summary>
	public void BuyDoubleGrowBooster()
	{
		if(Items.coinCountPlayerHas >= 50)
		{
			Items.coinCountPlayerHas -= 50;
			Items.doubleGrowBoosterYouHave++;
			SetBoostersBtn();
		}
		else
		{
			coinBuyPanel.SetActive(true);
		}
	}

	public void BuyGhostBooster()
	{
		if (Items.coinCountPlayerHas >= 50)
		{
			Items.coinCountPlayerHas -= 50;
			Items.ghostBoosterYouHave++;
			SetBoostersBtn();
		}
		else
		{
			coinBuyPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Each buy button is hidden once 3 or more of that booster are owned. The Buy methods
	/// themselves check only the coin count.
	/// </summary>
	public void SetBoostersBtn()
	{
		if (Items.ghostBoosterYouHave >= 3)
		{
			ghostBuyBtn.SetActive(false);
		}
		else
		{
			ghostBuyBtn.SetActive(true);
		}
		if (Items.doubleGrowBoosterYouHave >= 3)
		{
			growBuyBtn.SetActive(false);
		}
		else
		{
			growBuyBtn.SetActive(true);
		}
	}
	
}
