using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranks the snakes of the round by score into its texts, best first. When the player ranks below
/// the last text, that text shows the player's own line instead.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public List<Text> texts;

    public void MyUpdate()
    {
        List<Player> ranked = GameManager.instance.allPlayers.OrderByDescending(p => p.score).ToList();
        for (int i = 0; i < texts.Count; i++)
        {
            texts[i].text = i < ranked.Count ? Line(ranked, i) : string.Empty;
        }
        int mine = ranked.IndexOf(GameManager.instance.myPlayer);
        if (mine >= texts.Count)
            texts[texts.Count - 1].text = Line(ranked, mine);
    }

    string Line(List<Player> ranked, int rank)
    {
        return (rank + 1) + ". " + ranked[rank].name + " " + ranked[rank].score;
    }
}
