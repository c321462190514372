/*
 * Drives the player's stance, takedown, combo and hitbox behaviour with scripted input on a
 * started mission, then checks the state on PlayerControl, the animators, the colliders and the
 * managers. Each test calls Start with a mission number first. It then feeds Run commands (key
 * presses, waits, method calls, field sets and trigger enters) and asserts after each step. Waits
 * are split so that one assertion lands just before a timed change and the next lands just after
 * it.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void CrouchAndRunToggleThePlayersStance()
    {
        Start(2);
        var control = PlayerControl.instance;
        var capsule = Find<CapsuleCollider>("PLAYER");
        var rig = GameplayManager.instance.cameraControllerRig;
        var crouchButton = control.crouchStandBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral;

        // Crouching shrinks the capsule from 1.9 to 1.32 and lowers the camera anchor from 2 to
        // 1.5, and the crouch button then shows the stand sprite. Pressing LeftShift reverses all
        // of this while turning running on.
        Run("key C");
        Assert.True(control.isCrouching);
        Assert.True(Trigger("PLAYER", "isCrouching"));
        Assert.Equal(1.32f, capsule.height);
        Assert.Equal(1.5f, rig.AnchorOffset.y);
        Assert.Same(control.standBtnSprite, crouchButton.sprite);

        Run("key LeftShift");
        Assert.True(control.isRunning);
        Assert.False(control.isCrouching);
        Assert.False(Trigger("PLAYER", "isCrouching"));
        Assert.Equal(1.9f, capsule.height);
        Assert.Equal(2f, rig.AnchorOffset.y);
        Assert.Same(control.crouchBtnSprite, crouchButton.sprite);
        // While running is on, the walk/run button is expected to show the walk sprite.
        Assert.Same(control.walkBtnSprite, control.walkRunBtn.GetComponent<TouchButtonSpriteAnimator>().spriteNeutral.sprite);

        // The next C crouches again.
        Run("key C");
        Assert.True(control.isCrouching);
        // Crouching out of a run also clears the isRunning trigger.
        Assert.False(Trigger("PLAYER", "isRunning"));
    }

    [Fact]
    public void TakedownWalksKillsThenOpensTheMissionStep()
    {
        Start(2);
        var player = Find<Animator>("PLAYER");
        // X starts the takedown. After 0.1 s the player's forward equals the normalized direction
        // from the player to the enemy, and Walk Forward is set.
        Run("key X", "wait 0.1");
        Assert.Equal((Object("Enemy").transform.position - Object("PLAYER").transform.position).normalized, Object("PLAYER").transform.forward);
        Assert.True(player.GetBool("Walk Forward"));

        // AssassninateEnemy turns off the enemy's NavMeshAgent, both of its hit objects and its
        // capsule collider, and sets Kill Strangle on the player.
        Run("call PLAYER AssassninateEnemy");
        Assert.False(Find<UnityEngine.AI.NavMeshAgent>("Enemy").enabled);
        Assert.False(Active("Enemy/HIT AREA ENEMY"));
        Assert.False(Active("Enemy/Hitbox Enemy"));
        Assert.False(Find<CapsuleCollider>("Enemy").enabled);
        Assert.True(player.GetBool("Kill Strangle"));
        // The walk toward the guard stops.
        player.ResetTrigger("Walk Forward");
        Run("wait 0.4");
        Assert.False(player.GetBool("Walk Forward"));
        // The enemy's Assassinate Strangle trigger is checked on both sides of the 0.5 s mark, so
        // it must fire between 0.4 and 0.5 s after the call.
        Assert.False(Trigger("Enemy", "Assassinate Strangle"));
        Run("wait 0.1");
        Assert.True(Trigger("Enemy", "Assassinate Strangle"));
        Assert.True(SoundManager.instance.assassinateSound.isPlaying);

        // The step opens between 5.4 s (0.4 + 0.1 + 4.9) and 5.5 s after the call, and it is moved
        // onto Mission Complete Spot 2.
        Run("wait 4.9");
        Assert.False(Active("GameplayManager/missionCompleteTrigger"));
        Run("wait 0.1");
        Assert.True(Active("GameplayManager/missionCompleteTrigger"));
        Assert.Equal(Object("Mission Complete Spot 2").transform.position, Object("GameplayManager/missionCompleteTrigger").transform.position);
    }

    [Fact]
    public void ChipkuTakedownPlaysTheOtherPair()
    {
        Start(3);
        // With chipkuKill set on the enemy, the takedown fires the Kill and Assassinate triggers
        // instead of the strangle pair. It also leaves level3CharacterCrossFail inactive.
        Run("set Enemy chipkuKill true", "call PLAYER AssassninateEnemy", "wait 0.5");
        Assert.True(Trigger("PLAYER", "Kill"));
        Assert.True(Trigger("Enemy", "Assassinate"));
        Assert.False(Active("PLAYER/level3CharacterCrossFail"));
    }

    [Theory]
    [InlineData(3, false, false, "GameplayManager/cardPickupPoint")]
    [InlineData(3, true, false, "GameplayManager/enterDoorCodeTrigger")]
    [InlineData(4, false, false, null)]
    [InlineData(4, false, true, "GameplayManager/missionCompleteTrigger")]
    [InlineData(6, false, false, "GameplayManager/cardPickupPointLvl6")]
    [InlineData(7, false, false, "GameplayManager/missionCompleteTrigger")]
    [InlineData(5, false, false, null)]
    public void TakedownOpensEachMissionsNextStep(int mission, bool cardPickedUp, bool lockHacked, string opened)
    {
        // Each row gives the mission, the card and lock state, and the one step
        // CheckForMissionCompletion should activate, or null for none. For example, mission 4
        // opens nothing until lockHacked is true.
        Start(mission);
        PlayerControl.instance.cardPickedUp = cardPickedUp;
        HackDoorScript.instance.lockHacked = lockHacked;
        var objective = Get("ObjectivesScript", "objectiveText");
        Run("call PLAYER CheckForMissionCompletion");
        foreach (var step in new[] { "cardPickupPoint", "enterDoorCodeTrigger", "missionCompleteTrigger", "cardPickupPointLvl6" })
        {
            // All four steps are checked on every row, so activating an extra step fails as well
            // as missing the named one.
            Assert.Equal("GameplayManager/" + step == opened, Active("GameplayManager/" + step));
        }
        // The objective text changes only for mission 3 before the card is picked up and for
        // mission 6, which are the two rows that open a card pickup point.
        Assert.Equal(mission == 3 && !cardPickedUp || mission == 6, Get("ObjectivesScript", "objectiveText") != objective);
    }

    [Fact]
    public void ComboRunsPunchPunchKick()
    {
        Start(2);
        var control = PlayerControl.instance;
        var animator = Find<Animator>("PLAYER");
        Run("key P");
        Assert.Equal(1, animator.GetInteger("HitCount"));
        // Each combo step is simulated by playing the punch state, pressing P, then calling
        // CheckForNextS with end. This raises HitCount by one per step until the Kick resets it.
        Run("call PLAYER Play \"Punch 1\"", "key P", "call PLAYER CheckForNextS end");
        Assert.Equal(2, animator.GetInteger("HitCount"));
        Run("call PLAYER Play \"Punch 2\"", "key P", "call PLAYER CheckForNextS end");
        Assert.Equal(3, animator.GetInteger("HitCount"));
        Run("call PLAYER Play Kick", "call PLAYER CheckForNextS end");
        Assert.Equal(0, animator.GetInteger("HitCount"));
        Assert.Equal(0, control.hitNum);
        Assert.True(control.canHit);
    }

    [Theory]
    [InlineData("Punch 1", 1, 0, 0, true)]
    [InlineData("Punch 2", 2, 0, 0, true)]
    [InlineData("Walk", 2, 1, 2, false)]
    public void ComboEndsWithoutAnotherPressOrInAnotherState(string state, int presses, int hitCount, int hitNum, bool canHit)
    {
        // With no further press, ending Punch 1 or Punch 2 resets the combo. In Walk, two presses
        // leave HitCount at 1, hitNum at 2 and canHit false.
        Start(2);
        var control = PlayerControl.instance;
        for (int i = 0; i < presses; i++) Run("key P");
        Run("call PLAYER Play \"" + state + "\"", "call PLAYER CheckForNextS end");
        Assert.Equal(hitCount, Find<Animator>("PLAYER").GetInteger("HitCount"));
        Assert.Equal(hitNum, control.hitNum);
        Assert.Equal(canHit, control.canHit);
        Run("key P");
        // A press counts only when canHit is true. The Punch rows go from 0 to 1, and the Walk row
        // stays at 2.
        Assert.Equal(canHit ? hitNum + 1 : hitNum, control.hitNum);
    }

    [Fact]
    public void HitBoxesHurtOnlyTheirTargets()
    {
        Start(5);
        var fighter = Find<EnemyAIScript>("EnemyFight");
        // The punch box leaves the fighter at 0.75 health and the kick box at 0.5, each playing
        // its own hit state.
        Run("enter \"Hitbox Player\" \"EnemyFight/HIT AREA ENEMY\"");
        Assert.Equal(0.75f, fighter.health);
        Assert.True(Find<Animator>("EnemyFight").GetCurrentAnimatorStateInfo(0).IsName("Hit Med"));
        Assert.True(SoundManager.instance.hitSound.isPlaying);
        Run("enter \"Hitbox Player Kick\" \"EnemyFight/HIT AREA ENEMY\"");
        Assert.Equal(0.5f, fighter.health);
        Assert.True(Find<Animator>("EnemyFight").GetCurrentAnimatorStateInfo(0).IsName("Hit Kick"));

        // An enemy hit on the player cancels the crouch and resets the pending punch's hitNum to
        // 0, as well as leaving 0.75 health.
        Run("key C", "key P", "enter \"Enemy/Hitbox Enemy\" \"HIT AREA PLAYER\"");
        Assert.Equal(0.75f, PlayerScript.instance.health);
        Assert.False(PlayerControl.instance.isCrouching);
        Assert.Equal(0, PlayerControl.instance.hitNum);
        Assert.True(Find<Animator>("PLAYER").GetCurrentAnimatorStateInfo(0).IsName("Hit Med"));

        // Boxes entering their own side's hit area change neither health value.
        Run("enter \"Hitbox Player\" \"HIT AREA PLAYER\"", "enter \"Enemy/Hitbox Enemy\" \"EnemyFight/HIT AREA ENEMY\"");
        Assert.Equal(0.75f, PlayerScript.instance.health);
        Assert.Equal(0.5f, fighter.health);
    }
}
