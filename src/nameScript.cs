using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The snakes' names: the player's from the menu's name field, the rivals' from randomNames.
/// </summary>
public class nameScript : MonoBehaviour
{
    public InputField nameField;

    public string[] randomNames =
    {
        "Viper", "Noodle", "Slinky", "Zigzag", "Mamba", "Cobra", "Pixel", "Rocket", "Shadow", "Comet",
        "Blaze", "Ziggy", "Turbo", "Nova", "Fang", "Ripple", "Sparky", "Twister", "Kaan", "Elif",
        "Mert", "Zeynep", "Emre", "Ayse", "Lucky", "Dash", "Echo", "Bolt", "Orbit", "Whisper"
    };

    string playerName;

    /// <summary>Takes the typed name; an empty field gives a name that no snake carries.</summary>
    public void setPlayerName()
    {
        playerName = nameField.text.Trim();
        if (playerName == string.Empty)
            playerName = getRandomName(true);
    }

    public string getPlayerName()
    {
        return playerName;
    }

    /// <summary>With unique, a name that no snake of the round carries.</summary>
    public string getRandomName(bool unique)
    {
        string name = randomNames[Random.Range(0, randomNames.Length)];
        while (unique && GameManager.instance.allPlayers.Exists(p => p.name == name))
        {
            name = randomNames[Random.Range(0, randomNames.Length)];
        }
        return name;
    }
}
