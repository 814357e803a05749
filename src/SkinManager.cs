using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the skins: skinsVeteran has one for each fifth XP level, the first for level 5. At the
/// start the menu's skin button shows the last one that the stored XP level has earned.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;

    public bool useSkinManager;

    public List<Skin> skinsVeteran;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        int earned = Mathf.Clamp(Items.currentXpLevel / 5 - 1, 0, skinsVeteran.Count - 1);
        GameManager.instance.guiManager.SetSkinButtonUI(skinsVeteran[earned]);
    }
}
