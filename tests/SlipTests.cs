/*
 * Tests for enemyController: each test loads an arena at 1.5, takes the first AI and checks one
 * behaviour. The behaviours are step length with and without a booster, the texture shown after
 * respawns, and total group mass after splitting pieces other than the first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The three slips of enemyController, each mended in place.
public class SlipTests
{
    [Fact]
    public void BoostedAIStepsFartherThanAnUnboostedOne()
    {
        Arena.Load(1.5f);
        enemyController ai = Arena.AI(0);
        // With no enemy set and the first food particle as its target, both moves below head the
        // same way.
        ai.nearEnemyObj = null;
        ai.nearFoodObj = GameManager.mee.FoodParticleParent.transform.GetChild(0).gameObject;
        Vector3 from = ai.transform.position;
        ai.moveEnemyPlayer();
        float plain = (ai.transform.position - from).magnitude;
        ai.BoosterSpeedValue = 0.05f;
        from = ai.transform.position;
        ai.moveEnemyPlayer();
        // The unboosted step must match speedValue to three decimals, and the boosted one must
        // match speedValue plus 0.05.
        Assert.Equal(ai.speedValue, plain, 3);
        Assert.Equal(ai.speedValue + 0.05f, (ai.transform.position - from).magnitude, 3);
    }

    [Fact]
    public void OfflineRespawnShowsTheFaceOfItsIndex()
    {
        Arena.Load(1.5f);
        enemyController ai = Arena.AI(0);
        for (int i = 0; i < 10; i++)
        {
            // Each of the ten respawns is checked against the texture of the index it chose.
            ai.resetEnemy();
            Assert.Same(GameManager.mee.fidgetImgs[ai.fidgetIndex].texture, ai.playerQuad.GetComponent<MeshRenderer>().material.mainTexture);
        }
    }

    [Fact]
    public void SplitOnHitOfAPieceThatIsNotFirstKeepsTheTotalMass()
    {
        Arena.Load(1.5f);
        enemyController ai = Arena.AI(0);
        var group = GameManager.mee.enemyPlayerList[ai.playerIndex];
        ai.mass = 50;
        ai.splitPlayer(ai.gameObject);
        group[1].GetComponent<enemyController>().mass = 76;
        // Splitting the second piece must leave four pieces whose masses add to 25 plus 76, or
        // 101.
        ai.splitPlayer(group[1]);
        Assert.Equal(4, group.Count);
        Assert.Equal(25 + 76, group.Sum(p => p.GetComponent<enemyController>().mass));
        // A piece whose place in the group is past its own share count.
        group[3].GetComponent<enemyController>().mass = 30;
        // Setting the fourth piece to 30 then splitting it must give three pieces of 25 plus that
        // 30, or 105.
        ai.splitPlayer(group[3]);
        Assert.Equal(25 + 25 + 25 + 30, group.Sum(p => p.GetComponent<enemyController>().mass));
    }
}
