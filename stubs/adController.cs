// Stand-in for the game's ad network, which is not rebuilt here: it shows no ad and says on the
// console that an interstitial was shown.
using UnityEngine;

public class adController : MonoBehaviour
{
    public static adController current;

    void Awake()
    {
        current = this;
    }

    public void showAd()
    {
        Debug.Log("adController: interstitial ad shown");
    }
}
