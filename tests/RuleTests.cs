/*
 * Checks the rules under the jobs on smaller setups: the collision grid alone on a blank 100 by
 * 100 map, snakes placed by hand, and direct calls into the booster, start-length, level and
 * growth code. The grid and ray tests make a CollisionSystem on a fresh GameObject and need no
 * scene. The other tests build the scene first and then replace or add to its state, relying on
 * SceneTest's cleared PlayerPrefs and seeded Random.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    static CollisionSystem EmptyGrid()
    {
        CollisionSystem grid = new GameObject().AddComponent<CollisionSystem>();
        // 10000 empty cells make a 100 by 100 map, filed at index y * 100 + x.
        grid.map = Enumerable.Range(0, 10000).Select(i => new List<ColInfo>()).ToArray();
        return grid;
    }

    Player Snake(Player snake, Vector2 at, int length, Vector3 heading)
    {
        // The head needs a Transform before MyStart lays out the snake; _direction is set
        // afterwards to fix the heading.
        snake.head = new BodyPart { Transform = new GameObject().transform };
        snake.MyStart(at, length);
        snake._direction = heading;
        Game.allPlayers.Add(snake);
        return snake;
    }

    [Fact]
    public void GridFilesByTruncatedCellClampsAtTheEdgesAndRemovesByPlayerOrByReference()
    {
        CollisionSystem grid = EmptyGrid();
        // (12.7, 3.2) truncates to x 12, y 3, which is cell 3 * 100 + 12 = 312. All three points
        // land there, whatever their player.
        grid.AddBodyPart(3, 1, new Vector2(12.7f, 3.2f));
        grid.AddBodyPart(3, 1, new Vector2(12.1f, 3.9f));
        grid.AddBodyPart(4, 1, new Vector2(12.5f, 3.5f));
        Assert.Equal(3, grid.map[312].Count);
        // (-5, 150) clamps to x 0, y 99, which is cell 9900.
        grid.AddBodyPart(3, 1, new Vector2(-5, 150));
        Assert.Single(grid.map[9900]);

        // Removal uses the cell of the given point and drops both of player 3's entries there, not
        // just one.
        grid.RemoveBodyPart(3, new Vector2(12.9f, 3.1f));
        Assert.Equal(4, grid.map[312].Single().playerID);

        // Eatables carry player ID -1. Removal is by reference, so the twin with equal values
        // stays.
        ColInfo eaten = new ColInfo(0.5f, null, EatableType.randomEatable, new Vector2(12.2f, 3.3f));
        ColInfo twin = new ColInfo(0.5f, null, EatableType.randomEatable, new Vector2(12.2f, 3.3f));
        grid.map[312].Add(eaten);
        grid.map[312].Add(twin);
        grid.RemoveEatableFromMap(eaten);
        Assert.Equal(new[] { 4, -1 }, grid.map[312].Select(c => c.playerID));
        Assert.Same(twin, grid.map[312][1]);

        // ClearPlayer also reaches player 3's entry in the clamped corner cell.
        grid.ClearPlayer(3);
        Assert.Empty(grid.map[9900]);
    }

    [Fact]
    public void RaysStopAtTheEdgeOrTheOwnBodyAndReportTheFirstOtherPlayer()
    {
        CollisionSystem grid = EmptyGrid();
        Player me = new PlayerControl();
        Vector2 right = new Vector2(1, 0);
        // With nothing in the way, a ray returns its full length.
        Assert.Equal(3, grid.RayCast(new Vector2(50.2f, 50), right, 3, me));
        // Starting 2.4 from the right edge, the ray is cut to 1 of its 10.
        Assert.Equal(1, grid.RayCast(new Vector2(97.6f, 50), right, 10, me));
        grid.AddBodyPart(0, 1, new Vector2(52, 50));
        // An ID 0 part stops the ray for me at 1, just as the edge does.
        Assert.Equal(1, grid.RayCast(new Vector2(50.2f, 50), right, 10, me));

        grid.AddBodyPart(5, 1, new Vector2(52, 50));
        // ID 5 at x 52 is hit 2 units out. A clear ray gives -1 and its full length, while a ray
        // that reaches the edge reports ID 0.
        ColResult hit = grid.RayCastForPlayers(new Vector2(50.2f, 50), right, 4, me);
        Assert.Equal(5, hit.playerID);
        Assert.Equal(2, hit.distance);
        ColResult clear = grid.RayCastForPlayers(new Vector2(20, 20), right, 4, me);
        Assert.Equal(-1, clear.playerID);
        Assert.Equal(4, clear.distance);
        Assert.Equal(0, grid.RayCastForPlayers(new Vector2(98, 20), right, 4, me).playerID);
    }

    [Theory]
    [InlineData(300, 80, false, false, true)]
    [InlineData(80, 80, false, true, false)]
    [InlineData(300, 80, true, true, false)]
    public void HeadOnTheBiggerSnakeWinsATieKillsTheMoverAndABodyKillsAnySize(int moverLength, int otherLength, bool hitsBody, bool moverDies, bool otherDies)
    {
        Build();
        CollisionSystem.instance.map = EmptyGrid().map;
        Game.allPlayers.Clear();
        // The two heads are 0.9 apart and face each other. In the body row, the other head is
        // moved to (60, 60), so the mover meets only the body.
        Player mover = Snake(new PlayerControl(), new Vector2(50.3f, 50), moverLength, new Vector3(1, 0));
        Player other = Snake(new EnemyControl(), new Vector2(51.2f, 50), otherLength, new Vector3(-1, 0));
        if (hitsBody)
            other.head.Position = new Vector3(60, 60);
        // In the first row the longer mover wins head-on. In the second, an 80 to 80 tie kills the
        // mover. In the third, running into a body kills the mover despite 300 against 80.
        CollisionSystem.instance.CheckPlayerCollisions(new List<Player> { mover, other });
        Assert.Equal(moverDies, mover.isDead);
        Assert.Equal(otherDies, other.isDead);
        XpManager.instance.CalculateXPtoAdd();
        // Only the other snake's death counts as the player's kill.
        Assert.Equal(otherDies ? "1" : "0", Text("eatenEnemy"));
    }

    [Fact]
    public void BoosterSpawnsStopAboveSevenActiveAndReuseAPassiveBoosterOfTheSameType()
    {
        Build();
        BoosterManager boosters = BoosterManager.instance;
        boosters.SpawnNewBooster();
        // With seven from the build an eighth still spawns, but having eight blocks the next
        // spawn.
        Assert.Equal(8, boosters.activeBoosters.Count);
        boosters.SpawnNewBooster();
        Assert.Equal(8, boosters.activeBoosters.Count);

        Booster parked = boosters.activeBoosters[0];
        boosters.PassiveBooster(parked);
        // A parked booster waits at (200, 200), off the 100 by 100 map.
        Assert.Equal(new Vector3(200, 200), parked.Position);
        // (type + 1) % 3 picks a type from 0 to 2 that differs from the parked one, so the parked
        // one is not reused.
        boosters.ActivateBooster((BoosterType)(((int)parked.boosterType + 1) % 3));
        Assert.Contains(parked, boosters.passiveBoosters);
        boosters.ActivateBooster(parked.boosterType);
        Assert.Empty(boosters.passiveBoosters);
        Assert.True(parked.isLive);
        Assert.InRange(parked.Position.x, 1, 99);
        // ActivateBooster adds a ninth although eight are active, so the limit lies only in
        // SpawnNewBooster.
        Assert.Equal(9, boosters.activeBoosters.Count);
    }

    [Fact]
    public void StartLengthGrowsByTenEveryFiveLevelsAndTheRewardedStartAdds80()
    {
        PlayerPrefs.SetInt("currentXpLevel", 12);
        Build();
        scene.Run("tap GameManager StartGame true");
        // Level 12 has passed levels 5 and 10, giving 80 + 2 * 10 = 100; the rewarded start adds
        // 80, for 180.
        Assert.Equal(180, Me.bodyParts.Count - 1);
    }

    [Fact]
    public void PassingTwoLevelsPaysForEachAndTheCapIsLevel100()
    {
        // 540 XP plus an undoubled 10 for one kill makes 550. This is consistent with 250 to reach
        // level 6 and 300 to reach level 7, landing exactly on 7; 275 is the rewards for both
        // levels summed.
        PlayerPrefs.SetInt("currentXpLevel", 5);
        PlayerPrefs.SetInt("currentXp", 540);
        Build();
        scene.Run("tap GameManager StartGame false");
        XpManager.instance.AddKill();
        DieOnWall();
        scene.Run("wait 3");
        scene.Run("tap XpManager AddEarnedXP false");
        Assert.Equal("7", Text("reachedXpLevelText"));
        Assert.Equal("275", Text("rewordForNewXpLevelText"));
        Assert.True(Ui("xpLevelStarImage").activeSelf);
        Assert.False(Ui("earnedSkinImage").activeSelf);
        Assert.Equal("veteran10 head", SpriteOf("newxtXpSkinImage").name);
        Color[] pips = Game.guiManager.newSkinProgresImages.Select(i => i.color).ToArray();
        // Level 7 is two levels past 5, so two of the five pips toward veteran10 are lit.
        Assert.Equal(new[] { true, true, false, false, false }, pips.Select(c => c.Equals(Game.guiManager.newSkinProgresActiveColor)));

        // Level 99 with XP enough for many levels stops at 100: no next skin is shown, and
        // veteran100 is earned.
        Items.currentXpLevel = 99;
        PlayerPrefs.SetInt("currentXp", 100000);
        XpManager.instance.AddEarnedXP(false);
        Assert.Equal(100, Items.currentXpLevel);
        Assert.False(Ui("nextSkinGos").activeSelf);
        Assert.Equal("veteran100 head", SpriteOf("earnedSkinImage").name);
    }

    [Fact]
    public void DoubleGrowthDoublesEarningsAndASnakeEndsOnceLeavingEveryFifthPart()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        // Doubled, Earn(3) gives 6 points and 6 parts, for a length of 86.
        Me.UseDoubleGrowBooster();
        Me.Earn(3);
        Assert.Equal(6, Me.score);
        Assert.Equal(86, Me.bodyParts.Count - 1);
        int remains = Game.allDeadParts.Count;
        Me.Loose(0);
        Me.Loose(0);
        // The first Loose leaves one part in five of the 87 entries, rounded up, which is 18; the
        // second adds nothing.
        Assert.Equal(remains + 18, Game.allDeadParts.Count);
        CollisionSystem.instance.PlayersToStaticCollision(new List<Player> { Me });
        // Running static collision with the dead snake leaves its score as it was.
        Assert.Equal(6, Me.score);
        // Each remain is filed in the grid cell of its truncated position, y * 100 + x.
        Assert.All(Game.allDeadParts.Skip(remains), part => Assert.Contains(CollisionSystem.instance.map[(int)part.Position.y * 100 + (int)part.Position.x], c => c.go == part.Transform.gameObject));
    }
}
