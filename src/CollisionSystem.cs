/*
 * Runs all collision tests on a uniform 100 by 100 grid: map holds one list per cell, and each
 * ColInfo entry is either a player's body part or a static eatable. Start builds the grid and
 * seeds 300 food items, so it must run before anything adds to or reads map. Body parts enter and
 * leave through AddBodyPart and RemoveBodyPart, which must receive the same position to reach the
 * same cell. The player checks test heads against walls and enemy bodies, against food in nearby
 * cells, and against boosters, which are passed in as a list rather than stored in the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// randomEatable entries are moved to a new random cell when eaten; deadEatable entries go back to
/// the pool.
/// </summary>
public enum EatableType
{
    randomEatable,
    deadEatable
}

/// <summary>
/// One entry in a grid cell; the two constructors split entries into player body parts and static
/// eatables.
/// </summary>
public class ColInfo
{
    public int playerID;
    public float size;
    public bool isStatic;
    public EatableType eateabType;
    public bool isDeadbody;

    public GameObject go;
    public Vector2 Position;

    /// <summary>
    /// Body-part entry: isStatic false and go null, and eateabType keeps the enum default,
    /// randomEatable.
    /// </summary>
    public ColInfo(int playerID, float size, Vector2 pos)
    {
        this.playerID = playerID;
        this.size = size;
        this.isStatic = false;
        Position = pos;
    }

    // statik cisimler icin
    public ColInfo(float size, GameObject go, EatableType type, Vector2 pos)
    {
        this.isStatic = true;
        this.size = size;
        // -1 is the same value the ray checks use for "no player here", so a static entry never
        // counts as a body hit.
        this.playerID = -1;
        this.go = go;
        eateabType = type;
        Position = pos;
    }
}


public class CollisionSystem : MonoBehaviour
{
    public static CollisionSystem instance;


    public GameObject egg1;
    public GameObject egg2;
    public GameObject egg3;
    public GameObject egg4;

    /// <summary>
    /// Flat array of cell lists; cell (x, y) sits at index y * resolution + x.
    /// </summary>
    public List<ColInfo>[] map;

    /// <summary>
    /// Grid side length and world size at once: world coordinates 0 to 99 map straight onto cells.
    /// </summary>
    int resolution = 100;

    bool particlePlay = true;

    void Start()
    {
        instance = this;
        map = new List<ColInfo>[resolution * resolution];

        //her grid icin hitboxlarin listelendigi bi list
        // grid 100*100
        for (int i = 0; i < resolution * resolution; i++)
        {
            map[i] = new List<ColInfo>();
        }

        // start and the making of the map
        for (int i = 0; i < 300; i++)
        {
            // Needs poolManager.instance to exist already, since each call pulls a new object from
            // the pool.
            SpawnRandomEatable();
        }
    }

    void SpawnRandomEatable(GameObject go = null)
    {
        // The int Random.Range(1, resolution - 1) yields 1..98, so food never starts on a border
        // cell.
        Vector3 position = new Vector3(Random.Range(1, resolution - 1), Random.Range(1, resolution - 1));
        // Passing an existing go repositions it instead of spawning a new one, so eating recycles
        // food without changing its count.
        AddEateableToMap(position, EatableType.randomEatable, go);
    }

    /// <summary>
    /// Random eatables are not clamped, so callers must pass coordinates already inside 0 to 99;
    /// dead mass is clamped first, e.g. (120.7, -3) becomes (99, 0), which is cell index 99.
    /// </summary>
    public void AddEateableToMap(Vector3 pos, EatableType type, GameObject gob = null)
    {
        if (type == EatableType.randomEatable) // bu bir yenilebilirse
        {
            // obje bos ise spawnlayip listeye ekle
            GameObject obj = gob == null ? poolManager.instance.SpawnEatableObject(pos) : gob;
            obj.transform.position = pos;
            ColInfo colInfo = new ColInfo(0.5f, obj, EatableType.randomEatable, pos);
            map[(int)pos.y * resolution + (int)pos.x].Add(colInfo);

        }
        else
        {
            if (type == EatableType.deadEatable)
            {
                // bu durumda bu o ölü bi MASS'mış
                pos = new Vector2(Mathf.Clamp(pos.x, 0, resolution - 1), Mathf.Clamp(pos.y, 0, resolution - 1));
                GameObject obj = gob == null ? poolManager.instance.SpawnEjectedMass(pos) : gob;
                obj.transform.position = pos;
                ColInfo colInfo = new ColInfo(0.5f, obj, EatableType.deadEatable, pos);
                map[(int)pos.y * resolution + (int)pos.x].Add(colInfo);
            }
        }
    }

    /// <summary>
    /// Finds the cell from the stored Position, not from the object's current transform, and
    /// removes every entry that is this same ColInfo reference.
    /// </summary>
    public void RemoveEatableFromMap(ColInfo col)
    {
        Vector2 pos = col.Position;
        int i = Mathf.Clamp((int)pos.x, 0, (resolution - 1));
        int j = Mathf.Clamp((int)pos.y, 0, (resolution - 1)); //filtering
        List<ColInfo> infos = map[j * resolution + i];
        for (int k = 0; k < infos.Count; k++)
        {
            if (infos[k] == col)
            {
                infos.RemoveAt(k);
                k--;
            }
        }
    }

    /// <summary>
    /// Truncates, then clamps: (3.7, 101.2) gives i = 3, j = 99, so the entry goes into cell index
    /// 9903.
    /// </summary>
    public void AddBodyPart(int playerID, float size, Vector2 position)
    {   //int olarak spawn anindaki positonu al 
        int i = Mathf.Clamp((int)position.x, 0, (resolution - 1));
        int j = Mathf.Clamp((int)position.y, 0, (resolution - 1));
        map[j * resolution + i].Add(new ColInfo(playerID, size, position)); // collider listeye eklendi
    }

    /// <summary>
    /// Removes every entry of this playerID in the cell, not just one, so two parts of one player
    /// in the same cell both go; static entries (playerID -1) stay.
    /// </summary>
    public void RemoveBodyPart(int playerID, Vector2 position)
    {   //yaratimin tersi
        int i = Mathf.Clamp((int)position.x, 0, (resolution - 1));
        int j = Mathf.Clamp((int)position.y, 0, (resolution - 1));
        List<ColInfo> infos = map[j * resolution + i];
        for (int k = 0; k < infos.Count; k++)
        {
            if (infos[k].playerID == playerID)
            {
                infos.RemoveAt(k); // listeden çıkar
                k--;
            }
        }
    }

    /// <summary>
    /// Scans all 10,000 cells, so it catches body parts whose add and remove positions never
    /// matched.
    /// </summary>
    public void ClearPlayer(int playerId)
    {
        for (int i = 0; i < resolution; i++)
        {
            for (int j = 0; j < resolution; j++)
            {
                List<ColInfo> infos = map[j * resolution + i];
                for (int k = 0; k < infos.Count; k++)
                {
                    if (infos[k].playerID == playerId)
                    {
                        infos.RemoveAt(k);
                        k--;
                    }
                }
            }
        }
    }

    public void CheckPlayerCollisions(List<Player> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            // Each player is checked as a mover: walls first, then a short ray ahead, then an
            // exact distance test against the body parts of any enemy the ray reports.
            Player p = players[i];
            // Ghost players only skip their own checks as movers; their bodies stay in the grid
            // for others to hit. Players killed earlier in this pass are skipped too.
            if (p.isUsingGhostBooster || p.isDead)
                continue;

            // kafa duvara carparsa kaybet
            Vector2 pos = p.head.Position;
           
            // The wall sits at 0 and 99: a head at x = 99.0 or at 0.0 already loses.
            if (pos.x <= 0 || pos.y <= 0 || pos.x >= resolution - 1 || pos.y >= resolution - 1)
            {
                p.Loose(0);
                continue;
            }
            // Rays up to 4 units ahead in half-unit steps; off-grid cells report id 0 and cells
            // whose last entry belongs to p or is static report -1.
            ColResult colResult = RayCastForPlayers(p.head.Position, p.direction, 4, p);
            Player enemyPlayer = GameManager.instance.GetPlayerWithID(colResult.playerID);

            if (p != enemyPlayer && enemyPlayer != null)
            {
                {
                    Vector2 head = p.head.Position;
                    for (int k = 0; k < enemyPlayer.bodyParts.Count; k++)
                    {
                        GameObj bodyPart = enemyPlayer.bodyParts[k];
                        float dx = head.x - bodyPart.Position.x;
                        float dy = head.y - bodyPart.Position.y;
                        // Touch distance is the sum of both half scales: two parts of Scale 1
                        // collide when the squared distance is under 1.
                        float checkRange = (bodyPart.Scale + p.head.Scale) / 2;

                        if (k == 0)
                        {
                            // Index 0 is treated as the enemy's head: the larger bodySize
                            // survives, and on equal sizes the else branch makes the mover p lose.
                            if (dx * dx + dy * dy < checkRange * checkRange)
                            {
                                //boyutum buyukse dusman kaybeder
                                if (p.bodySize > enemyPlayer.bodySize)
                                {
                                    enemyPlayer.Loose(0);
                                    if (p.IsPlayer())
                                        XpManager.instance.AddKill();
                                    // Break after any death so a dead player does not score
                                    // further hits; a kill is credited only when the survivor is
                                    // the human player.
                                    break;
                                }
                                else
                                {
                                    p.Loose(0);
                                    if (enemyPlayer.IsPlayer())
                                        XpManager.instance.AddKill();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (dx * dx + dy * dy < (checkRange * checkRange))
                            {
                                p.Loose(0);
                                if (enemyPlayer.IsPlayer())
                                    XpManager.instance.AddKill();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void PlayersToStaticCollision(List<Player> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            Player player = players[i];
            // olu ise atla
            if (player.isDead)
                continue;
            Vector2 pos = player.head.Position;
            // The search block is 3 by 3 cells around the head, or 7 by 7 with the magnet, clipped
            // at the edges.
            int minX = Mathf.Clamp((int)pos.x - (player.isUsingMagnet ? 3 : 1), 0, resolution - 1);
            int maxX = Mathf.Clamp((int)pos.x + (player.isUsingMagnet ? 3 : 1), 0, resolution - 1);
            int minY = Mathf.Clamp((int)pos.y - (player.isUsingMagnet ? 3 : 1), 0, resolution - 1);
            int maxY = Mathf.Clamp((int)pos.y + (player.isUsingMagnet ? 3 : 1), 0, resolution - 1);

            for (int j = minX; j <= maxX; j++)
            {
                for (int k = minY; k <= maxY; k++)
                {
                    List<ColInfo> colInfos = map[k * resolution + j];
                    for (int l = 0; l < colInfos.Count; l++)
                    {
                        if (colInfos[l].isStatic)
                        {
                            // Distance uses the object's current transform position rather than
                            // the stored ColInfo.Position.
                            float dx = colInfos[l].go.transform.position.x - pos.x;
                            float dy = colInfos[l].go.transform.position.y - pos.y;
                            float checkRange = (colInfos[l].size / 2 + player.head.Scale / 2);
                            // Squared range is scaled by 2, or 6 with the magnet: food size 0.5
                            // and head Scale 1 give 0.75, squared 0.5625, times 2 is 1.125, so
                            // food is eaten within about 1.06 units, or about 1.84 with the
                            // magnet.
                            checkRange = checkRange * checkRange * (player.isUsingMagnet ? 6 : 2);

                            if (dx * dx + dy * dy < checkRange)
                            {
                                if (player.IsPlayer() == true)
                                    XpManager.instance.AddEatableMass();
                                if (player.IsPlayer() == true)
                                    GameManager.instance.guiManager.PlayEatAudio();

                                particlePlay = !particlePlay;
                                switch (colInfos[l].eateabType)
                                {
                                    case EatableType.randomEatable:
                                        // The human player gains 1 per item, every other player 2.
                                        if (player.IsPlayer()) // oyuncu ise tek mass
                                            player.Earn(1);
                                        else
                                            player.Earn(2);

                                        // Re-adds the same object to a new random cell before the
                                        // old entry is removed by reference from the cell of its
                                        // stored Position, which is this cell.
                                        SpawnRandomEatable(colInfos[l].go);
                                        RemoveEatableFromMap(colInfos[l]); // yediklerimi cikar listden
                                        break;
                                    case EatableType.deadEatable:
                                        if (player.IsPlayer())
                                            player.Earn(1);
                                        else
                                            player.Earn(2);

                                        // Dead mass is returned to the pool and dropped by index
                                        // directly instead of respawning.
                                        poolManager.instance.AddEjectedMassesToPool(colInfos[l].go);
                                        colInfos.RemoveAt(l);
                                        break;
                                }
                                // Both branches removed the entry at index l from this list, so
                                // stepping back keeps the next entry from being skipped.
                                l--;
                            }
                        }
                    }
                }
            }
        }
    }

    public void PlayersToBoosterCollision(List<Player> players, List<Booster> boosters)
    {
        // Nothing to test when either list is empty.
        if (boosters.Count <= 0 || players.Count <= 0)
            return;

        for (int i = 0; i < players.Count; i++)
        {
            Player player = players[i];
            // olu ise atla
            if (player.isDead)
                continue;



            for (int j = 0; j < boosters.Count; j++)
            {
                Booster booster = boosters[j];
                if (booster.isLive == false)
                    continue;

                float dx = booster.Position.x - player.head.Position.x;
                float dy = booster.Position.y - player.head.Position.y;

                // Uses bodySize, not head Scale: booster Scale 1.5 and bodySize 2.5 give 0.75 +
                // 1.25, so pickup happens within 2 units.
                float checkRange = booster.Scale / 2 + player.bodySize / 2;

                if (dx * dx + dy * dy < checkRange * checkRange)
                {
                    switch (booster.boosterType)
                    {
                        case BoosterType.grow2x:
                            // A player who already has this effect leaves the booster live on the
                            // map for someone else.
                            if (!player.isUsingDoubleGrowBooster)
                            {
                                BoosterManager.instance.PassiveBooster(booster);
                                player.UseDoubleGrowBooster();
                            }
                            break;

                        case BoosterType.ghost:
                            if (!player.isUsingGhostBooster)
                            {
                                BoosterManager.instance.PassiveBooster(booster);
                                player.UseGhostBooster();
                            }
                            break;

                        case BoosterType.magnet:
                            if (!player.isUsingMagnet)
                            {
                                BoosterManager.instance.PassiveBooster(booster);
                                player.UseMagnetBooster();
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Steps one unit at a time and counts steps before the stop: the first step gives 0. It stops
    /// off the grid, in a cell whose last entry has the given player's id, or past maxDistance.
    /// </summary>
    public int RayCast(Vector2 start, Vector2 direction, int maxDistance, Player player)
    {
        int i = -1;
        bool stop = false;
        direction = direction.normalized;
        Vector2 pos = start;
        while (stop == false)
        {
            pos += direction;
            stop = BorderCheck((Mathf.RoundToInt(pos.x)), (Mathf.RoundToInt(pos.y)), player.playerID);
            i++;
            if ((pos - start).sqrMagnitude > (maxDistance * maxDistance))
            {
                stop = true;
            }
        }
        return i;
    }

    public void AddDeadBody(GameObj go)
    {
        int i = Mathf.Clamp((int)go.Position.x, 0, resolution - 1);
        int j = Mathf.Clamp((int)go.Position.y, 0, resolution - 1); //fit it to the grid
        // Stores the part as a static deadEatable sized by its Scale, so PlayersToStaticCollision
        // can eat it.
        map[j * resolution + i].Add(new ColInfo(go.Scale, go.Transform.gameObject, EatableType.deadEatable, go.Position));
    }


    public ColResult RayCastForPlayers(Vector2 start, Vector2 direction, int maxDistance, Player player)
    {
        int i = -1;
        bool stop = false;

        // Half-unit steps sample cells more finely than the one-unit steps in RayCast.
        direction = direction.normalized / 2;

        Vector2 pos = start;
        ColResult colResult = new ColResult();
        colResult.distance = maxDistance;
        colResult.playerID = -1;

        // With maxDistance 4 the loop runs at most 9 steps, since 0.5 × 9 = 4.5 is the first
        // length past 4; distance stays 4 when nothing is hit.
        while (stop == false)
        {
            pos += direction;
            int id = BorderOrPlayerCheck((Mathf.RoundToInt(pos.x)), (Mathf.RoundToInt(pos.y)), player.playerID);
            stop = id != -1;

            i++;

            if (id != -1)
            {
                colResult.distance = i;
                colResult.playerID = id;
                break;

            }

            if ((pos - start).sqrMagnitude > (maxDistance * maxDistance))
            {
                stop = true;
            }
        }
        return colResult;
    }


    /// <summary>
    /// An empty cell yields -1, so it stops only when id is -1; otherwise the result depends only
    /// on the last entry in the cell.
    /// </summary>
    private bool BorderCheck(int i, int j, int id)
    {
        if (i < 0 || j < 0 || i > resolution - 1 || j > resolution - 1)
        {
            return true;
        }
        List<ColInfo> colInfos = map[j * resolution + i];
        int pId = -1;
        for (int k = 0; k < colInfos.Count; k++)
        {
            pId = colInfos[k].playerID;
        }
        return pId == id;
    }

    /// <summary>
    /// Returns 0 off the grid, the last entry's playerID when it differs from id, and -1 when it
    /// matches id or the cell is empty.
    /// </summary>
    private int BorderOrPlayerCheck(int i, int j, int id)
    {
        if (i < 0 || j < 0 || i > resolution - 1 || j > resolution - 1)
        {
            return 0;
        }
        List<ColInfo> colInfos = map[j * resolution + i];
        int pId = -1;
        for (int k = 0; k < colInfos.Count; k++)
        {
            pId = colInfos[k].playerID;
        }
        return pId != id ? pId : -1;
    }
    
    /// <summary>
    /// Appends static entries from a (2 * range + 1)² cell block clipped at the edges, which is
    /// 11x11 for range 5. nearObjects is not cleared first.
    /// </summary>
    public void GetNearObjects(Vector2 position, List<ColInfo> nearObjects, int range = 5)
    {
        // Clipping shrinks the block near walls: position (2, 50) with range 5 covers columns 0 to
        // 7, which is 8 columns by 11 rows.
        int minX = Mathf.Clamp((int)position.x - range, 0, resolution - 1);
        int maxX = Mathf.Clamp((int)position.x + range, 0, resolution - 1);
        int minY = Mathf.Clamp((int)position.y - range, 0, resolution - 1);
        int maxY = Mathf.Clamp((int)position.y + range, 0, resolution - 1);


        for (int k = minX; k <= maxX; k++)
        {
            for (int l = minY; l <= maxY; l++)
            {
                List<ColInfo> colInfos = map[l * resolution + k];
                for (int m = 0; m < colInfos.Count; m++)
                {
                    // Body parts are skipped, so only food and dead mass are collected.
                    if (!colInfos[m].isStatic)
                        continue;
                    nearObjects.Add(colInfos[m]);
                }
            }
        }
    }
}
