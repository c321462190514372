using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GuardTests : GameTest
{
    /// <summary>
    /// Puts the player's hitbox into the fighting guard's hit area, one hit per run.
    /// </summary>
    const string Hit = "enter \"Hitbox Player\" \"EnemyFight/HIT AREA ENEMY\"";

    [Fact]
    public void FourthHitKillsTheGuardAndCountsTheKill()
    {
        Start(7);
        var fighter = Find<EnemyAIScript>("EnemyFight");
        Run(Hit, Hit, Hit);
        // Three hits leave the guard fighting.
        Assert.True(fighter.enabled);
        Run(Hit);
        Assert.Equal(0, fighter.health);
        Assert.True(Find<Animator>("EnemyFight").GetCurrentAnimatorStateInfo(0).IsName("DIE"));
        // The fourth hit drops health to 0 and plays DIE. It also switches off the script, its
        // agent and its collider, and hides its hit area and its GameObject child.
        Assert.False(fighter.enabled);
        Assert.False(fighter.agent.enabled);
        Assert.False(Find<CapsuleCollider>("EnemyFight").enabled);
        Assert.False(Active("EnemyFight/HIT AREA ENEMY"));
        Assert.False(Active("EnemyFight/GameObject"));
        Assert.Equal("1", Get("GameplayManager", "enemiesKilled"));

        // A dead guard ignores further hits.
        Run("call EnemyFight DecreaseHealth");
        Assert.Equal("1", Get("GameplayManager", "enemiesKilled"));
    }

    [Fact]
    public void NeckCracksHandBackTheStickAndCountTheKill()
    {
        Start(5);
        // The stick is hidden first so the check below shows the crack brought it back.
        Object("PLAYER/movementStick").SetActive(false);
        Run("call Enemy CrackTheNeck");
        Assert.True(SoundManager.instance.neckCrackSound.isPlaying);
        Assert.True(Active("PLAYER/movementStick"));
        // In mission 5 the crack also switches off that mission's fail trigger.
        Assert.False(Active("GameplayManager/mission5LevelFailTrigger"));

        Start(7);
        Object("PLAYER/movementStick").SetActive(false);
        Run("call Enemy CrackTheNeckStrangle");
        Assert.True(Active("PLAYER/movementStick"));
        Assert.Equal("1", Get("GameplayManager", "enemiesKilled"));
    }

    [Theory]
    [InlineData(6)]
    [InlineData(9)]
    public void GuardsPatrolBetweenTheirPointsInPatrolMissions(int mission)
    {
        Start(mission);
        var guard = Object("Enemy").transform;
        var start = guard.position;
        // The guard is still at its start after 0.9 s.
        Run("wait 0.9");
        Assert.Equal(start, guard.position);
        // Each point counts as reached within half a unit, where the guard stops and turns back.
        Run("wait 1");
        Assert.InRange(Vector3.Distance(Object("Enemy Patrol Point 2").transform.position, guard.position), 0.4f, 0.5f);
        // On reaching point 2 the patrol index is already back at 0, the start it walks to next.
        Assert.Equal(0, Find<EnemyAIScript>("Enemy").currentPatrolPoint);
        Run("wait 0.5");
        // Half a second later it is still there, pausing before it turns back.
        Assert.InRange(Vector3.Distance(Object("Enemy Patrol Point 2").transform.position, guard.position), 0.4f, 0.5f);
        Run("wait 1");
        Assert.InRange(Vector3.Distance(start, guard.position), 0.4f, 0.5f);

        // Mission 2's guard starts at the same spot but does not patrol.
        Start(2);
        Run("wait 2");
        Assert.Equal(start, Object("Enemy").transform.position);
    }

    [Fact]
    public void WhistleAndStoneCallGuardsToTheirPoints()
    {
        Start(2);
        Run("key L");
        Assert.False(Active("PLAYER/whistleBtn"));
        Assert.True(SoundManager.instance.whistle.isPlaying);
        Assert.Equal(1, Find<Animator>("Enemy").GetFloat("VertiMove"));
        Run("wait 1");
        Assert.Equal(Object("Enemy Destination").transform.position, Object("Enemy").transform.position);

        // A stone draws the guard only once heCanReactToStone is set; after the Y key the fighter
        // also reaches its own destination.
        Run("set Enemy heCanReactToStone true", "key Y", "wait 2");
        Assert.Equal(Object("Enemy Stone Point").transform.position, Object("Enemy").transform.position);
        Assert.Equal(Object("EnemyFight Destination").transform.position, Object("EnemyFight").transform.position);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(8)]
    public void GuardArrivingAtItsPostStartsWatching(int mission)
    {
        Start(mission);
        Run("key L", "wait 1");
        // At its post the guard is stopped, its agent is switched off and detection is on, with
        // the character-cross fail zone and the cover button shown.
        Assert.True(Find<EnemyAIScript>("Enemy").agent.isStopped);
        Assert.False(Find<NavMeshAgent>("Enemy").enabled);
        Assert.Equal("True", Get("Enemy", "canDetect"));
        Assert.True(Active("PLAYER/level3CharacterCrossFail"));
        Assert.False(Active("PLAYER/level3DoorCrossFail"));
        Assert.True(Active("PLAYER/coverBtn"));
    }

    [Fact]
    public void SpotterIgnoresACrouchingOrStillPlayer()
    {
        Start(2);
        // Crouched and walking forward for three seconds after detection is enabled, the player is
        // never detected and no fail panel opens.
        Run("call Enemy EnableDetection", "wait 0.5", "key C", "axis Vertical 1", "wait 3");
        Assert.False(Active("GameplayManager/FailPanel"));
        Assert.Equal("False", Get("Enemy", "playerDetected"));
    }

    [Fact]
    public void FighterNoticesARunningPlayerThenSeesChasesAndFights()
    {
        Start(5);
        var fighter = Object("EnemyFight").transform;
        // With C and LeftShift pressed and the player moving, the fighter notices within 0.1 s. It
        // shouts, sets VertiMove to 2 and takes the player's position as its destination.
        Run("call EnemyFight EnableDetection", "key C", "key LeftShift", "axis Vertical 1", "wait 0.1");
        Assert.Equal("True", Get("EnemyFight", "playerDetected"));
        Assert.True(Find<EnemyAIScript>("EnemyFight").playerSpotted);
        Assert.True(SoundManager.instance.heyYouSound.isPlaying);
        Assert.Equal(2, Find<Animator>("EnemyFight").GetFloat("VertiMove"));
        Assert.Equal(Object("PLAYER").transform.position, Object("EnemyFight Destination").transform.position);

        Run("wait 1");
        // A second later it has closed to within 2 units and started the fight.
        Assert.True(Vector3.Distance(fighter.position, Object("PLAYER").transform.position) < 2);
        Assert.True(Trigger("EnemyFight", "Start Fight"));
    }

    [Fact]
    public void FighterSeesOnlyInMissionsFromFour()
    {
        Start(3);
        // Before mission 4 the fighter ignores a direct look and stays at its start (0, 0, -4).
        Run("call EnemyFight LookAtPlayerNow", "wait 1");
        Assert.False(Find<EnemyAIScript>("EnemyFight").playerSpotted);
        Assert.Equal(new Vector3(0, 0, -4), Object("EnemyFight").transform.position);
    }

    [Fact]
    public void GuardLandsAHitOnlyOnTwoRollsInAHundredAndChainsOnlyOnTwo()
    {
        Start(4);
        var fighter = Find<EnemyAIScript>("EnemyFight");
        int landed = 0;
        // At 2 in 100 a roll, 2000 rolls land 40 on average; 15 to 70 allows for chance.
        for (int i = 0; i < 2000; i++)
        {
            // The hit box is hidden before each roll so its state shows whether that roll landed.
            fighter.hitBox1.SetActive(false);
            fighter.HitHard();
            if (fighter.hitBox1.activeSelf) landed++;
        }
        Assert.InRange(landed, 15, 70);

        fighter.hitNum = 1;
        // One queued hit chains nothing; two set HitCount to 2, reset hitNum to 0 and keep the
        // second hit box hidden.
        fighter.CheckForNextS();
        Assert.Equal(0, Find<Animator>("EnemyFight").GetInteger("HitCount"));
        fighter.hitNum = 2;
        fighter.CheckForNextS();
        Assert.Equal(2, Find<Animator>("EnemyFight").GetInteger("HitCount"));
        Assert.Equal(0, fighter.hitNum);
        Assert.False(fighter.hitBox2.activeSelf);
    }

    [Theory]
    [InlineData(7, 2, "level7HackDoorTrigger")]
    [InlineData(10, 2, "level10FinishTrigger")]
    [InlineData(11, 2, "level11FinishTrigger")]
    [InlineData(14, 2, "level19FinishTrigger")]
    [InlineData(12, 3, "level12CameraHackTrigger")]
    [InlineData(13, 3, "level13KeySpots")]
    public void KillGoalOpensOnTheExactCount(int mission, int kills, string opened)
    {
        Start(mission);
        // kills minus one counted kills leave the goal closed; the next one opens it and sets an
        // objective text.
        for (int i = 1; i < kills; i++) Run("call GameplayManager CheckForEnemiesKilled");
        Assert.False(Active("GameplayManager/" + opened));
        Run("call GameplayManager CheckForEnemiesKilled");
        Assert.True(Active("GameplayManager/" + opened));
        Assert.NotEqual("", Get("ObjectivesScript", "objectiveText"));

        // With the goal hidden again, one more kill does not reopen it: it opens only on the exact
        // count.
        Object("GameplayManager/" + opened).SetActive(false);
        Run("call GameplayManager CheckForEnemiesKilled");
        Assert.False(Active("GameplayManager/" + opened));
    }

    [Fact]
    public void KillsCountOnlyInKillGoalMissions()
    {
        Start(2);
        // Mission 2 has no kill goal, so the call counts nothing.
        Run("call GameplayManager CheckForEnemiesKilled");
        Assert.Equal("0", Get("GameplayManager", "enemiesKilled"));
    }
}
