/*
 * Acts as the scene's singleton controller. It spawns enemyCount rivals at start, builds the local
 * player in StartGame, and each frame updates live players, runs the collision passes, respawns
 * dead rivals and ends the match when the local player dies. allPlayers is the list every pass
 * walks, so the order of updates, collisions and removals within Update matters. Awake sets
 * instance, so other scripts can reach it from their Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class GameManager : MonoBehaviour
{

    public Camera myCamera;

    public Transform nameCanvas;

    public GameObject nameTxtPrefab;

    /// <summary>
    /// Number of rivals kept in play; each dead rival is replaced in the same frame by
    /// ReStartEnemy.
    /// </summary>
    public static int enemyCount = 15;

    public static GameManager instance;

    public GameState gameState;
    public Transform playerTransform;

    public List<Player > allPlayers;

    public List<GameObj> allDeadParts;
    public Player myPlayer;

    public GameObject aiPrefab;

    public nameScript names;

    public LeaderboardManager leaderboard;

    public GUiManager guiManager;

    void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;
        gameState = GameState.MainMenu;
    }

	void Start()
    {
		Application.targetFrameRate = 60;
        allDeadParts = new List<GameObj>();
        allPlayers = new List<Player>();
        for (int i = 0; i < enemyCount; i++)
        {
            SpawnAI();
        }
        myCamera.transform.position = new Vector3(50, 50, myCamera.transform.position.z);
    }

    /// <summary>
    /// The local player's head is also built from aiPrefab, and MyStart() runs before the overload
    /// that takes position and body count. The starting body count is 80, plus 10 per five XP
    /// levels, plus 80 when rewarded: level 12 rewarded gives 80 + 20 + 80 = 180.
    /// </summary>
    public void StartGame(bool isRewarded)
    {
		XpManager.instance.ResetValuesForStart();
        myCamera.orthographicSize = 9f;
        myPlayer = new PlayerControl();
        Vector2 uniquePosition = GetUniquePosition();
        GameObject player = Instantiate(aiPrefab, uniquePosition, Quaternion.identity);
        BodyPart head = new BodyPart
        {
            Sprite = player.GetComponent<SpriteRenderer>(),
            Transform = player.transform,
            Position = player.transform.position,
        };
        myPlayer.head = head;
        myPlayer.score = 0;
        myPlayer.maxScore = 0;
        names.setPlayerName();
        GameObject nameTxt = Instantiate(nameTxtPrefab, uniquePosition, Quaternion.identity);
        myPlayer.nameTxt = nameTxt.GetComponent<Text>();
        myPlayer.nameTxt.transform.SetParent(nameCanvas);
        myPlayer.nameTxt.transform.localScale = Vector3.one;
        myPlayer.name = names.getPlayerName();
        myPlayer.nameTxt.text = myPlayer.name; 
        myPlayer.MyStart();
		int startBodyCount = 80 + ((Items.currentXpLevel / 5) * 10);
		if (isRewarded)
			startBodyCount += 80;
        myPlayer.MyStart(uniquePosition, startBodyCount);
        gameState = GameState.InGame;
        allPlayers.Add(myPlayer);
        guiManager.SetStartGameUI();
        // Makes the joystick start out matching the player's heading.
        MoveJoystick.direction = myPlayer.direction;
    }

    /// <summary>
    /// Linear search that returns null when no listed player has the id, for example a rival
    /// already replaced by ReStartEnemy.
    /// </summary>
    public Player GetPlayerWithID(int id)
    {
        for(int i = 0; i < allPlayers.Count; i++)
        {
            if (allPlayers[i].playerID == id)
            {
                return allPlayers[i];
            }
        }
        return null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
			instance.allPlayers[0].Loose(1,false);
        }
        // The local player is updated first and the camera follows it. Rivals come next in list
        // order, and IsPlayer keeps the local one from updating twice.
        if (gameState == GameState.InGame)
        {
            if(myPlayer.isDead == false)
            {
                myPlayer.CommonUpdate();
                myPlayer.MyUpdate();
                CameraUpdate();
            }
           
        }

        for(int i=0; i < allPlayers.Count; i++)
        {
            Player player = allPlayers[i];
            if (player.IsPlayer() == false)
            {
				if (!player.isDead)
				{
					player.CommonUpdate();
					player.MyUpdate();
				}
            }
        }
        // After movement, syncs rotations and name labels, then runs player-player, player-static
        // and player-booster collisions before boosters update. Deaths are handled in the loop
        // below.
        SetPlayers();
		CollisionSystem.instance.CheckPlayerCollisions(allPlayers);
		CollisionSystem.instance.PlayersToStaticCollision(allPlayers);
		CollisionSystem.instance.PlayersToBoosterCollision(allPlayers, BoosterManager.instance.activeBoosters);
		BoosterManager.instance.MyUpdate();
		for (int i = 0; i < allPlayers.Count; i++)
        {
            Player player = allPlayers[i];
            if (player.isDead)
            {
				if (player.IsPlayer())
				{
					// Removing shifts the list, so i is stepped back to avoid skipping the next
					// entry. ReStartEnemy removes and re-appends the rival at the end, which
					// shifts the list the same way.
					allPlayers.Remove(myPlayer);
					i--;
					StartCoroutine("GameOver");
				}
				else
				{
					ReStartEnemy(player);
					i--;
				}
            }
        }

        if (gameState == GameState.InGame)
        {
            leaderboard.MyUpdate();
        }
    }

    private void CameraUpdate()
    {
		// Keeps the camera at z = -10 so the play plane at z = 0 stays in view.
		myCamera.transform.position = myPlayer.head.Position + new Vector3(0, 0, -10);
    }

    /// <summary>
    /// Without txt, this is a fresh spawn that creates a name label and a random body count of
    /// 80–299. A respawn passes the dead rival's label, which is reused, and starts at 80. The new
    /// playerID is written into the instance's EnemyDebugger.
    /// </summary>
    void SpawnAI(Text txt = null)
    {
        Player enemy = new EnemyControl();
        Vector2 uniquePosition = GetUniquePosition();
        GameObject player = Instantiate(aiPrefab, uniquePosition, Quaternion.identity);
        enemy.head = new BodyPart
        {
            Sprite = player.GetComponent<SpriteRenderer>(),
            Transform = player.transform,
            Position = player.transform.position,
        };
        enemy.name = names.getRandomName(false);
        if (txt == null)
        {
            GameObject nameTxt = Instantiate(nameTxtPrefab, uniquePosition, Quaternion.identity);
            enemy.nameTxt = nameTxt.GetComponent<Text>();
            enemy.nameTxt.transform.SetParent(nameCanvas);
            enemy.nameTxt.transform.localScale = Vector3.one;
        }
        else
        {
            enemy.nameTxt = txt;
        }
        enemy.nameTxt.text = enemy.name; 
        enemy.MyStart();
        enemy.MyStart(uniquePosition,txt == null? Random.Range(80, 300):80);
        player.GetComponent<EnemyDebugger>().id = enemy.playerID;
        allPlayers.Add(enemy);
    }

    /// <summary>
    /// Only the label carries over: the dead rival leaves allPlayers, and a new EnemyControl with a
    /// new id is appended at the end.
    /// </summary>
    void ReStartEnemy(Player deadEnemy)
    {
        allPlayers.Remove(deadEnemy);
        deadEnemy.nameTxt.text = string.Empty;
        SpawnAI(deadEnemy.nameTxt);
    }
    /// <summary>
    /// gameState changes first, so Update stops driving the local player. The best score is
    /// recorded at once; after 3 s the coroutine grants XP, restores the menu and shows an ad.
    /// </summary>
    IEnumerator GameOver()
    {
        gameState = GameState.GameOver;
        myPlayer.nameTxt.text = string.Empty;
        guiManager.yourScore.text = myPlayer.maxScore.ToString();
        if(Items.bestScore < myPlayer.maxScore)
        {
            guiManager.higheScoreEndGameTxt.text = myPlayer.maxScore.ToString();
            Items.bestScore = myPlayer.maxScore;
        }
        guiManager.InGameMenuPanel.SetActive(false);
        yield return new WaitForSeconds(3f);
        XpManager.instance.CalculateXPtoAdd();
		guiManager.SetEndGameUI();
        adController.current.showAd();
    }

    /// <summary>
    /// Tries up to 2500 random points in 10–90 on each axis and rejects any within 6 units (squared
    /// 36) of a player. If every try fails, it returns an unchecked point with integer coordinates
    /// from 10 to 89.
    /// </summary>
    public Vector2 GetUniquePosition()
    {
        for (int k = 0; k < 2500; k++)
        {
            bool workingPosition = true;
            Vector2 position = new Vector2();
            position.x = Random.Range(10f, 90f);
            position.y = Random.Range(10f, 90f);
            for (int i = allPlayers.Count - 1; i >= 0; i--)
            {
                if((allPlayers[i].Position - position).sqrMagnitude < 36)
                {
                    workingPosition = false;
                    break;
                }
            }
            if (workingPosition)
            {
                return position;
            }
        }
        return new Vector2(Random.Range(10, 90), Random.Range(10, 90));
    }
    /// <summary>
    /// Applies each ForwardAngle as the head's z rotation and places the name label half a body
    /// size plus 0.5 above the head; bodySize 1 gives 1 unit.
    /// </summary>
    void SetPlayers()
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player currPlayer = allPlayers[i];
            currPlayer.head.Transform.localEulerAngles = new Vector3(0, 0, currPlayer.ForwardAngle);
            currPlayer.nameTxt.transform.position = currPlayer.head.Position  + new Vector3(0, currPlayer.bodySize / 2 + 0.5f , 0);
        }
    }
}
