using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A snake: the human's PlayerControl or a rival's EnemyControl. bodyParts[0] is the head; the
/// others follow the head's path. Every part stands in the collision grid at the position it was
/// added with, and is taken out with that same position before it is added again.
/// </summary>
public abstract class Player
{
    public int playerID;
    public string name;
    public Text nameTxt;
    public BodyPart head;
    public List<BodyPart> bodyParts;
    public HeadPath currentPath;

    /// <summary>Thickness: grows with the length, and sets the parts' scale and the speed.</summary>
    public float bodySize = 1f;
    public float speedScale = 10f;
    public int score;
    public int maxScore;
    public bool isDead;

    public Vector3 _direction;
    /// <summary>Where the snake turns to; setPlayerDirection sets it.</summary>
    public Vector3 tempDirection;
    public Vector3 previousPosition;
    public float TargetForward;
    public float ForwardAngle;

    /// <summary>Fire is on: faster, dropping mass behind.</summary>
    public bool isOnAttack;
    public bool isUsingGhostBooster;
    public bool isUsingDoubleGrowBooster;
    public bool isUsingMagnet;

    public float boosterDuration = 10f;
    float ghostTimeLeft;
    float doubleGrowTimeLeft;
    float magnetTimeLeft;
    float nextMassDrop;
    List<Vector2> gridPositions = new List<Vector2>();

    public Vector3 direction { get { return _direction; } }

    public Vector2 Position { get { return head.Position; } }

    public abstract void MyStart();

    public abstract void MyUpdate();

    /// <summary>
    /// Lays out the head and bodyCount parts at the position, heading a random way, and puts them
    /// in the collision grid. The body unfolds behind the head as it moves.
    /// </summary>
    public void MyStart(Vector2 position, int bodyCount)
    {
        head.Position = position;
        bodyParts = new List<BodyPart> { head };
        for (int i = 0; i < bodyCount; i++)
        {
            bodyParts.Add(new BodyPart { Position = position });
        }
        currentPath = new HeadPath();
        currentPath.AddPartToHead(position);
        _direction = tempDirection = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward) * new Vector3(1, 0);
        SetBodySize();
        UpdateGrid();
    }

    public bool IsPlayer()
    {
        return this is PlayerControl;
    }

    public void setPlayerDirection(Vector3 newDirection)
    {
        tempDirection = newDirection.normalized;
    }

    public float mod(float a, float b)
    {
        return (a % b + b) % b;
    }

    /// <summary>The booster timers and, while fire is on, one mass dropped behind every 0.1 s.</summary>
    public void CommonUpdate()
    {
        GUiManager gui = GameManager.instance.guiManager;
        UpdateBooster(ref isUsingGhostBooster, ref ghostTimeLeft, gui.ghostBoosterTimeImage);
        UpdateBooster(ref isUsingDoubleGrowBooster, ref doubleGrowTimeLeft, gui.growBoosterTimeImage);
        UpdateBooster(ref isUsingMagnet, ref magnetTimeLeft, gui.magnetBoosterTimeImage);

        if (isOnAttack && score > 0 && bodyParts.Count > 1 && (nextMassDrop -= Time.deltaTime) <= 0)
        {
            nextMassDrop = 0.1f;
            BodyPart tail = bodyParts[bodyParts.Count - 1];
            bodyParts.RemoveAt(bodyParts.Count - 1);
            score--;
            SetBodySize();
            CollisionSystem.instance.AddEateableToMap(tail.Position, EatableType.deadEatable);
        }
    }

    void UpdateBooster(ref bool isUsing, ref float timeLeft, Image timeImage)
    {
        if (!isUsing)
            return;
        timeLeft -= Time.deltaTime;
        isUsing = timeLeft > 0;
        if (IsPlayer())
        {
            timeImage.transform.parent.gameObject.SetActive(isUsing);
            timeImage.fillAmount = timeLeft / boosterDuration;
        }
    }

    public void UseDoubleGrowBooster()
    {
        isUsingDoubleGrowBooster = true;
        doubleGrowTimeLeft = boosterDuration;
    }

    public void UseGhostBooster()
    {
        isUsingGhostBooster = true;
        ghostTimeLeft = boosterDuration;
    }

    public void UseMagnetBooster()
    {
        isUsingMagnet = true;
        magnetTimeLeft = boosterDuration;
    }

    public void StartFireJoystick()
    {
        isOnAttack = true;
        speedScale = 20f;
    }

    public void EndFireJoystick()
    {
        isOnAttack = false;
        speedScale = 10f;
    }

    /// <summary>Adds to score and length, twice as much under the double-growth booster.</summary>
    public void Earn(int amount)
    {
        if (isUsingDoubleGrowBooster)
            amount *= 2;
        score += amount;
        if (score > maxScore)
            maxScore = score;
        Vector3 tail = bodyParts[bodyParts.Count - 1].Position;
        for (int i = 0; i < amount; i++)
        {
            bodyParts.Add(new BodyPart { Position = tail });
        }
        SetBodySize();
    }

    void SetBodySize()
    {
        bodySize = 1f + bodyParts.Count / 1000f;
        foreach (BodyPart part in bodyParts)
        {
            part.Scale = bodySize;
        }
    }

    /// <summary>Lays the body along the head's path, then moves the parts in the grid.</summary>
    public void RepositionBodyParts()
    {
        currentPath.PlaceBodyParts(bodyParts, bodySize * 0.08f);
        UpdateGrid();
    }

    void UpdateGrid()
    {
        foreach (Vector2 position in gridPositions)
        {
            CollisionSystem.instance.RemoveBodyPart(playerID, position);
        }
        gridPositions.Clear();
        foreach (BodyPart part in bodyParts)
        {
            CollisionSystem.instance.AddBodyPart(playerID, bodySize, part.Position);
            gridPositions.Add(part.Position);
        }
    }

    public void Loose(int cause)
    {
        Loose(cause, true);
    }

    /// <summary>
    /// Ends the snake once. cause tells who ended it (0 a hit in CollisionSystem, 1 the debug key);
    /// with leaveRemains every fifth body part is left on the map as eatable remains.
    /// </summary>
    public void Loose(int cause, bool leaveRemains)
    {
        if (isDead)
            return;
        isDead = true;
        CollisionSystem.instance.ClearPlayer(playerID);
        head.Transform.gameObject.SetActive(false);
        if (!leaveRemains)
            return;
        for (int i = 0; i < bodyParts.Count; i += 5)
        {
            GameObj remains = new GameObj
            {
                Transform = poolManager.instance.SpawnEjectedMass(bodyParts[i].Position).transform,
                Position = bodyParts[i].Position,
                Scale = 0.5f,
            };
            GameManager.instance.allDeadParts.Add(remains);
            CollisionSystem.instance.AddDeadBody(remains);
        }
    }
}
