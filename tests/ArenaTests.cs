/*
 * Each test reloads the seeded scene through Arena.Load and lets the engine run long enough for
 * the managers and AIs to start. It then sets fields on an AI or the GameManager, calls their
 * methods directly and advances time with Engine.Step or Engine.Run to check the outcome.
 * Positions are compared through ToString, which in the stub prints x and y to one decimal, so two
 * positions count as equal when they agree at that precision. Arena.Call and Arena.Field reach
 * private members by reflection.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// After half a second of play the test expects one LB entry per configured AI and a single
    /// local player named from playerNo. It also expects the player's quad to be textured with the
    /// chosen fidget image, the camera lined up on the player in x, and the loading image hidden.
    /// </summary>
    [Fact]
    public void OfflineGameStartsTheAIThePlayerAndTheFood()
    {
        Arena.Load(0.5f);
        GameManager gm = GameManager.mee;
        Assert.Equal(gm.AIPlayerCount, gm.playersListLB.Count);
        GameObject player = Assert.Single(gm.myPlayerList);
        Assert.Equal("player" + GameManager.playerNo, player.name);
        Assert.Same(gm.fidgetImgs[GameManager.selectedFidgetIndex].texture, playerController.mee.playerQuad.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Equal(player.transform.position.x, camFallower.mee.transform.position.x);
        Assert.False(gm.loadingImg.activeInHierarchy);
        Transform food = gm.FoodParticleParent.transform;
        // No two food children may share a position as printed to one decimal, so the number of
        // distinct strings must equal the child count; every x must also lie in the arena's Min to
        // Max range.
        Assert.Equal(food.childCount, Enumerable.Range(0, food.childCount).Select(i => food.GetChild(i).position.ToString()).Distinct().Count());
        Assert.All(Enumerable.Range(0, food.childCount), i => Assert.InRange(food.GetChild(i).position.x, gm.Min.x, gm.Max.x));
    }

    [Fact]
    public void AISpawnsAndRespawnsAwayFromThePlayerAndMovesAfterASecond()
    {
        Arena.Load(1.5f);
        enemyController ai = Arena.AI(0);
        // Just after loading, the mass may lie from 5 to 24; a fresh resetEnemy must give 5 to 14
        // and show that mass as text.
        Assert.InRange(ai.mass, 5, 24);
        Assert.Contains(ai.gameObject, GameManager.mee.enemyPlayerList[ai.playerIndex]);
        Assert.Equal(GameManager.mee.offlinePlayerNamesListNew[ai.fidgetIndex], ai.playerNameTxtObj.GetComponent<TextMesh>().text);

        ai.resetEnemy();
        Assert.InRange(ai.mass, 5, 14);
        Assert.Equal("" + ai.mass, ai.playerMassTxtObj.GetComponent<TextMesh>().text);
        Vector3 away = ai.transform.position - playerController.mee.transform.position;
        // The respawn must land outside the 20 by 15 box centred on the player: more than 10 away
        // in x or more than 7.5 in y.
        Assert.True(Math.Abs(away.x) > 10f || Math.Abs(away.y) > 7.5f);
        Vector3 spawned = ai.transform.position;
        // The AI must still be waiting 0.9 seconds after the reset and be ready to move by 1.1
        // seconds, having left its spawn point by then.
        Engine.Run(0.9f);
        Assert.False(ai.isReadyToMove);
        Engine.Run(0.2f);
        Assert.True(ai.isReadyToMove);
        Assert.NotEqual(spawned.ToString(), ai.transform.position.ToString());
    }

    [Fact]
    public void AIHuntsASmallerRivalInRangeElseTheNearestFood()
    {
        Arena.Load(0.5f);
        enemyController hunter = Arena.AI(0), rival = Arena.AI(1);
        hunter.mass = 40;
        rival.mass = 10;
        // The mass-40 hunter is put 3 units to the right of the mass-10 rival, so the rival is
        // both smaller and close.
        hunter.transform.position = rival.transform.position + new Vector3(3f, 0f, 0f);
        hunter.GetClosestObject();
        Assert.Same(rival.gameObject, hunter.nearEnemyObj);
        hunter.moveEnemyPlayer();
        // An up.x of -1 means the hunter now faces straight toward negative x, where the rival
        // lies; one move then shortens the 3-unit gap by exactly speedValue.
        Assert.Equal(-1f, hunter.transform.up.x, 3);
        Assert.Equal(3f - hunter.speedValue, (hunter.transform.position - rival.transform.position).magnitude, 3);

        // After setForceEscapedObj no enemy may be chosen, and the food target must be the nearest
        // of all pickups in the arena, found with the same box query the AI uses.
        hunter.setForceEscapedObj();
        hunter.GetClosestObject();
        Assert.Null(hunter.nearEnemyObj);
        float nearest = Arena.Pickups(null).Min(p => (p.transform.position - hunter.transform.position).magnitude);
        Assert.Equal(nearest, (hunter.nearFoodObj.transform.position - hunter.transform.position).magnitude);
        hunter.moveEnemyPlayer();
        Assert.Equal(nearest - hunter.speedValue, (hunter.nearFoodObj.transform.position - hunter.transform.position).magnitude, 3);
    }

    [Fact]
    public void AIEatsFoodBoostersCoinsAndPooledFood()
    {
        Arena.Load(0.5f);
        enemyController ai = Arena.AI(0);
        int mass = ai.mass;
        GameObject food = GameManager.mee.FoodParticleParent.transform.GetChild(0).gameObject;
        Vector3 foodPos = food.transform.position;
        ai.transform.position = foodPos;
        // One frame with the AI on top of the first scene food: mass rises by 1, and the food
        // stays active but moves elsewhere. The current dummyPlayer piece flies to this AI and is
        // hidden within 0.2 seconds.
        Engine.Step();
        Assert.Equal(mass + 1, ai.mass);
        Assert.True(food.activeInHierarchy);
        Assert.NotEqual(foodPos.ToString(), food.transform.position.ToString());
        dummyPlayer piece = GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].GetComponent<dummyPlayer>();
        Assert.True(piece.isMoveToPlayer && piece.gameObject.activeInHierarchy);
        Assert.Same(ai.gameObject, piece.targetPlayer);
        Engine.Run(0.2f);
        Assert.False(piece.gameObject.activeInHierarchy);

        GameObject booster = Arena.Pickups("SpeedBooster2")[0];
        ai.transform.position = booster.transform.position;
        Engine.Step();
        // A SpeedBooster2 pickup sets BoosterSpeedValue to 0.05 and shows the booster effect while
        // the booster itself stays active. The effect is gone after 5 seconds, but the speed bonus
        // lasts until somewhere between 5 and 6.1 seconds.
        Assert.Equal(0.05f, ai.BoosterSpeedValue);
        Assert.True(ai.boosterEffect.activeInHierarchy && booster.activeInHierarchy);
        // Out of reach while boosted, so nothing eats it.
        ai.GetComponent<CircleCollider2D>().enabled = false;
        Engine.Run(5f);
        Assert.False(ai.boosterEffect.activeInHierarchy);
        Assert.True(ai.BoosterSpeedValue > 0f);
        Engine.Run(1.1f);
        Assert.Equal(0f, ai.BoosterSpeedValue);
        ai.GetComponent<CircleCollider2D>().enabled = true;

        GameObject coin = Arena.Pickups("coin")[0];
        Vector3 coinPos = coin.transform.position;
        ai.transform.position = coinPos;
        Engine.Step();
        // A coin acts like scene food: it stays active and is moved away.
        Assert.True(coin.activeInHierarchy);
        Assert.NotEqual(coinPos.ToString(), coin.transform.position.ToString());

        // Mass 5 leaves a single piece.
        Arena.AI(1).mass = 5;
        // The piece dropped by a mass-5 AI is tagged foodType2. Unlike scene food, eating it adds
        // 1 but deactivates it instead of moving it. AI(1) is sent far off so that only AI(0) can
        // reach the piece.
        GameManager.mee.generateFoodForDie(Arena.AI(1).gameObject);
        Arena.AI(1).transform.position = new Vector3(100f, 100f, 0f);
        GameObject pooled = Arena.Pickups("foodType2")[0];
        mass = ai.mass;
        ai.transform.position = pooled.transform.position;
        Engine.Step();
        Assert.Equal(mass + 1, ai.mass);
        Assert.False(pooled.activeInHierarchy);
    }

    [Fact]
    public void AIEatsASmallerAIOfAnotherGroupWhichIsPulledInAndRespawns()
    {
        Arena.Load(1.5f);
        enemyController eater = Arena.AI(0), eaten = Arena.AI(1);
        eater.mass = 40;
        eaten.mass = 14;
        eaten.isSplitted = true;
        int groups = GameManager.mee.enemyPlayerList.Count;
        eaten.transform.position = eater.transform.position + new Vector3(0.5f, 0f, 0f);
        // The two AIs are half a unit apart, so one Step lets the mass-40 eater take the mass-14
        // AI. The eater gains 5 plus a fifth of the eaten mass in integer division: 40 + 5 + 2 =
        // 47. The same 14 / 5 = 2 gives the number of foodType2 pieces left behind.
        Engine.Step();
        Assert.Equal(40 + 5 + 14 / 5, eater.mass);
        Assert.DoesNotContain(eaten.gameObject, GameManager.mee.enemyPlayerList[eaten.playerIndex]);
        Assert.Equal(14 / 5, Arena.Pickups("foodType2").Length);
        Assert.True(eaten.isMoveNReset);
        Assert.False(eaten.GetComponent<CircleCollider2D>().enabled);
        // While isMoveNReset is set and its collider is off, the eaten AI is pulled closer each
        // frame. Within half a second it respawns with its collider back on, a mass of 5 to 14 and
        // isSplitted cleared, and the group count is unchanged.
        float gap = (eaten.transform.position - eater.transform.position).magnitude;
        Engine.Step();
        Assert.True((eaten.transform.position - eater.transform.position).magnitude < gap);
        Engine.Run(0.5f);
        Assert.False(eaten.isMoveNReset);
        Assert.True(eaten.GetComponent<CircleCollider2D>().enabled);
        Assert.InRange(eaten.mass, 5, 14);
        Assert.Equal(groups, GameManager.mee.enemyPlayerList.Count);
        Assert.False(eaten.isSplitted);

        eaten.mass = 50;
        eaten.splitPlayer(eaten.gameObject);
        enemyController piece = GameManager.mee.enemyPlayerList[eaten.playerIndex][1].GetComponent<enemyController>();
        Engine.Step();
        // The split piece and its splitTargetPos are both set on the eater. The piece is then
        // eaten and removed from its group, and half a second later it is destroyed, so it
        // compares equal to null.
        piece.transform.position = piece.splitTargetPos = eater.transform.position;
        Engine.Step();
        Assert.DoesNotContain(piece.gameObject, GameManager.mee.enemyPlayerList[eaten.playerIndex]);
        Engine.Run(0.5f);
        Assert.True(piece == null);
        // piece.gameObject can still be read after the destroy, because only == treats a destroyed
        // object as null.
        Assert.DoesNotContain(piece.gameObject, GameManager.mee.playersListLB);

        // Out of everyone's reach, the respawned AI gets ready to split again.
        eaten.enabled = false;
        eaten.transform.position = new Vector3(500f, 500f, 0f);
        Engine.Run(40f);
        Assert.True(eaten.isReadyToSplit);
    }

    [Fact]
    public void AISplitsTowardASmallRivalThenThePiecesDriftBackAndMerge()
    {
        Arena.Load(1.5f);
        enemyController leader = Arena.AI(0), rival = Arena.AI(1);
        leader.mass = 60;
        leader.setScaleValue();
        rival.mass = 10;
        // Setting isReadyToSplit and nearEnemyObj by hand makes the next moveEnemyPlayer split.
        // Mass 60 becomes two halves of 30, and the new piece carries the leader's name and
        // splitCase 0, which turns to 1 within 1.4 seconds.
        leader.isReadyToSplit = true;
        leader.nearEnemyObj = rival.gameObject;
        leader.moveEnemyPlayer();
        var group = GameManager.mee.enemyPlayerList[leader.playerIndex];
        Assert.Equal(2, group.Count);
        enemyController piece = group[1].GetComponent<enemyController>();
        Assert.Equal(30, leader.mass);
        Assert.Equal(30, piece.mass);
        Assert.Equal(leader.playerName, piece.playerNameTxtObj.GetComponent<TextMesh>().text);
        Assert.Equal(0, piece.splitCase);
        Assert.True(leader.isSplitted);
        Engine.Run(1.4f);
        Assert.Equal(1, piece.splitCase);
        // Up to 1000 frames are allowed for the pieces to drift back and merge. Afterwards the
        // group holds only the leader, the piece is destroyed, and the leader's mass is at least
        // the 60 it split from.
        for (int i = 0; i < 1000 && group.Count > 1; i++)
            Engine.Step();
        Assert.Single(group);
        Assert.True(piece == null);
        Assert.True(leader.mass >= 60);
    }

    [Fact]
    public void SplitOnHitBreaksAPieceIntoAQuarterOfItsMassInPieces()
    {
        Arena.Load(1.5f);
        enemyController ai = Arena.AI(0);
        var group = GameManager.mee.enemyPlayerList[ai.playerIndex];
        // At mass 24 nothing splits. At 76 the group becomes three members of 25, 25 and 26, which
        // sum to 76, and each new member is marked isDummyPlayer with splitCase 0.
        ai.mass = 24;
        ai.splitPlayer(ai.gameObject);
        Assert.Single(group);
        Assert.Equal(24, ai.mass);
        ai.mass = 76;
        ai.splitPlayer(ai.gameObject);
        Assert.Equal(new[] { 25, 25, 26 }, group.Select(p => p.GetComponent<enemyController>().mass));
        Assert.All(group.Skip(1), p => Assert.True(p.GetComponent<enemyController>().isDummyPlayer && p.GetComponent<enemyController>().splitCase == 0));
    }

    [Fact]
    public void ScaleGrowsInTiersUpToTheCap()
    {
        Arena.Load(0.5f);
        enemyController ai = Arena.AI(0);
        int[] masses = { 10, 50, 100, 200, 300, 1000 };
        // The expected scales at the tier starts are 0.3 at 10, 0.7 at 50, about 0.867 at 100,
        // 1.067 at 200, 1.210 at 300 and 1.987 at 1000; one mass lower must give a smaller scale.
        // With maxScaleValue set to 1, mass 300 must stop at 1, in localScale.x as well.
        float[] scales = { 0.3f, 0.7f, 0.2f + 0.5f + 0.5f / 3f, 0.2f + 0.5f + 0.5f / 3f + 0.2f, 0.2f + 0.5f + 0.5f / 3f + 0.2f + 1f / 7f, 0.2f + 0.5f + 0.5f / 3f + 0.2f + 1f / 7f + 7f / 9f };
        for (int i = 0; i < masses.Length; i++)
        {
            ai.mass = masses[i];
            ai.setScaleValue();
            Assert.Equal(scales[i], ai.defalutScaleValue, 4);
            ai.mass = masses[i] - 1;
            ai.setScaleValue();
            Assert.True(ai.defalutScaleValue < scales[i]);
        }
        GameManager.mee.maxScaleValue = 1f;
        ai.mass = 300;
        ai.setScaleValue();
        Assert.Equal(1f, ai.defalutScaleValue);
        Assert.Equal(1f, ai.transform.localScale.x);
    }

    [Fact]
    public void SpeedDropsInStepsOfThreeHundredMass()
    {
        Arena.Load(0.5f);
        enemyController ai = Arena.AI(0);
        int[] masses = { 299, 300, 599, 600, 2000 };
        // speedValue must be 0.06 below mass 300, 0.04 from 300 to 599, and 0.02 from 600 on,
        // still 0.02 at 2000.
        float[] speeds = { 0.06f, 0.04f, 0.04f, 0.02f, 0.02f };
        for (int i = 0; i < masses.Length; i++)
        {
            ai.mass = masses[i];
            ai.setPlayerValueMultiPlayer();
            Assert.Equal(speeds[i], ai.speedValue, 5);
        }
    }

    [Fact]
    public void SetPlayerIndexReusesAnEmptyGroupSlotElseAppendsOne()
    {
        Arena.Load(0.5f);
        GameManager gm = GameManager.mee;
        enemyController ai = Arena.AI(0);
        // Emptying group 2 makes setPlayerIndex take slot 2. Once that slot is filled again, the
        // method appends a new group and takes its index, which equals the old count.
        gm.enemyPlayerList[2].Clear();
        ai.setPlayerIndex();
        Assert.Equal(2, ai.playerIndex);
        int groups = gm.enemyPlayerList.Count;
        gm.enemyPlayerList[2].Add(ai.gameObject);
        ai.setPlayerIndex();
        Assert.Equal(groups, ai.playerIndex);
        Assert.Equal(groups + 1, gm.enemyPlayerList.Count);
    }

    [Fact]
    public void SpawnsGiveUpAfterTheirRetriesAndPlaceAnyway()
    {
        Arena.Load(0.5f);
        enemyController ai = Arena.AI(0);
        // A player collider of radius 1000 makes every spawn spot fail, so resetEnemy uses all 10
        // checks and still places the AI, active, inside the arena. An AI radius of 1000 then
        // makes the private generatePos use all 100 tries and still add a second local player.
        playerController.mee.GetComponent<CircleCollider2D>().radius = 1000f;
        ai.resetEnemy();
        Assert.Equal(10, Arena.Field(ai, "posCheckCount"));
        Assert.InRange(ai.transform.position.x, GameManager.mee.Min.x, GameManager.mee.Max.x);
        Assert.True(ai.gameObject.activeInHierarchy);

        ai.GetComponent<CircleCollider2D>().radius = 1000f;
        Arena.Call(OnJoinedInstantiate.mee, "generatePos");
        Assert.Equal(100, Arena.Field(OnJoinedInstantiate.mee, "repeatCount"));
        Assert.Equal(2, GameManager.mee.myPlayerList.Count);
    }
}
