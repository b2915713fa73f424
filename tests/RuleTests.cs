/*
 * Checks the single rules and edge cases that the jobs rest on, each from Play's freshly loaded
 * and seeded Map, mostly after Choose. Each fact calls game methods directly, or sets public and
 * private fields by reflection, to reach one branch at a time. It then reads the result from
 * component fields, animator states, named objects, the console output or the AudioManager's clip.
 * Random seeds are set just before damage so that each roll gives the value the assert expects.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : Play
{
    /// <summary>
    /// Worked numbers: with seed 16 a 20-point hit takes 10 (100 to 90); with seed 1 it takes 30
    /// (90 to 60); after Invincible(0f, 1f) it takes nothing.
    /// </summary>
    [Fact]
    public void DamageRollsDodgeCriticalAndInvincibility()
    {
        Choose("Archer");
        Random.InitState(16);
        Health.takeDamage(20);
        Assert.Equal(90, Health.currentHealth);
        Random.InitState(1);
        Health.takeDamage(20);
        Assert.Equal(60, Health.currentHealth);
        Health.Invincible(0f, 1f);
        Health.takeDamage(20);
        Assert.Equal(60, Health.currentHealth);
    }

    /// <summary>
    /// Q only starts the Dodge animation; the Dodge message is sent directly here, as the
    /// animation's event would send it.
    /// </summary>
    [Fact]
    public void DodgeGivesInvincibilityAfterADelay()
    {
        GameObject body = Choose("Archer");
        Press(KeyCode.Q);
        Assert.True(Stats.anim.GetCurrentAnimatorStateInfo(0).IsName("Dodge"));
        body.SendMessage("Dodge");
        Random.InitState(6);
        // A hit right after the dodge still lands, 100 to 90.
        Health.takeDamage(10);
        Assert.Equal(90, Health.currentHealth);
        Wait(0.06f);
        Health.takeDamage(10);
        // 0.06 s later the player ignores hits, and 0.56 s later hits land again, 90 to 80.
        Assert.Equal(90, Health.currentHealth);
        Wait(0.5f);
        Health.takeDamage(10);
        Assert.Equal(80, Health.currentHealth);
    }

    /// <summary>
    /// Traced: 50 experience first spends 10 to reach level 2, leaving 40, then 20 to reach level
    /// 3, leaving 20 toward the next threshold of 30.
    /// </summary>
    [Fact]
    public void LevelUpSpansSeveralLevels()
    {
        Choose("Warrior");
        PlayerLeveling leveling = Stats.GetComponent<PlayerLeveling>();
        leveling.getXp(50);
        Assert.Equal((3, 20, 30), (Stats.level, leveling.currentExp, leveling.nextLevelExp));
        // At level 3 the Warrior has 170 maximum health, is healed to it, and does 45 melee
        // damage.
        Assert.Equal((170, 170, 45), (Stats.maxHealth, Health.currentHealth, Stats.meleeDamage));
    }

    /// <summary>
    /// After the NPC's last sentence, further talk repeats that sentence and stops the NPC turning.
    /// </summary>
    [Fact]
    public void NpcRepeatsItsLastDialogueAndStopsTurning()
    {
        Choose("Archer");
        NPC npc = Get<NPC>("NPC");
        npc.Interact();
        npc.Interact();
        Assert.Equal("Beware the monkey in the forest.", Said);
        npc.Interact();
        Assert.Equal("Beware the monkey in the forest.", Said);
        Assert.False((bool)Field(npc, "isTalking"));
    }

    /// <summary>
    /// The state is set to Interacting first so that the return to FreeMove can be seen.
    /// </summary>
    [Fact]
    public void DialogueWithNoSentencesClosesAtOnce()
    {
        Choose("Archer");
        GameController.instance.state = GameState.Interacting;
        // A dialogue with no sentences must close the box at once.
        Get<DialogueManager>("DialogueManager").StartDialogue(new Dialogue { name = "Nobody", sentences = new string[0] });
        Assert.False(O("DialogueBox").activeSelf);
        Assert.Equal(GameState.FreeMove, State);
    }

    /// <summary>
    /// Facing -90, E opens the door to a yaw of 270, and F ends the exchange; the next E closes it
    /// again (the % 360 accepts 0 or 360).
    /// </summary>
    [Fact]
    public void DoorOpensAndClosesAndDummyAnswers()
    {
        GameObject body = Choose("Archer");
        body.transform.rotation = Quaternion.Euler(0, -90, 0);
        Press(KeyCode.E);
        Assert.Equal(270f, O("DoorPanel").transform.eulerAngles.y, 1);
        Press(KeyCode.F);
        Press(KeyCode.E);
        Assert.Equal(0f, O("DoorPanel").transform.eulerAngles.y % 360f, 1);
        Press(KeyCode.F);
        body.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The console is redirected so that the dummy's printed answer can be read, then restored
        // before the assert.
        var printed = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(printed);
        Press(KeyCode.E);
        System.Console.SetOut(console);
        Assert.Equal("interacted", printed.ToString().Trim());
    }

    /// <summary>
    /// No class is chosen; the state is set directly to Interacting.
    /// </summary>
    [Fact]
    public void EscapeDoesNothingWhileInteracting()
    {
        GameController.instance.state = GameState.Interacting;
        Press(KeyCode.Escape);
        Assert.Equal(GameState.Interacting, State);
        Assert.False(O("PauseMenu").activeSelf);
    }

    /// <summary>
    /// There are two weapons, so a scroll either way toggles between them: +1 picks distance, +1
    /// wraps back to melee, -1 wraps to distance, and -1 returns to melee.
    /// </summary>
    [Fact]
    public void WeaponSwitchWrapsBothWays()
    {
        Choose("Archer");
        foreach ((float scroll, bool distance) in new[] { (1f, true), (1f, false), (-1f, true), (-1f, false) })
        {
            Scroll(scroll);
            Assert.Equal(new[] { !distance, distance }, Stats.weapons);
        }
    }

    /// <summary>
    /// The Warrior's sword shows once the class is picked, and its missile works like the arrows up
    /// to the hit.
    /// </summary>
    [Fact]
    public void WarriorShowsSwordAndMissileHitsThenHides()
    {
        GameObject body = Choose("Warrior");
        Wait(0.02f);
        Assert.True(O("Sword").activeSelf);
        GameObject missile = ((GameObject[])Field(body.GetComponent<PlayerDistanceAttack>(), "attackPrefab"))[0];
        Place(body, 0, 20);
        Place(O("EnemyMelee"), 0, 36);
        Send(body, "Attack");
        Wait(0.2f);
        // One missile takes 25 from 100, then within 0.2 s it is hidden and moved to z = -900.
        Assert.Equal(75, Get<EnemyHealth>("EnemyMelee").currentHealth);
        Assert.False(missile.activeSelf);
        Assert.Equal(-900f, missile.transform.position.z);
    }

    /// <summary>
    /// An enemy that moves onto an arrow in flight is still hit.
    /// </summary>
    [Fact]
    public void ArrowHitsAnEnemyThatStepsOntoIt()
    {
        GameObject body = Choose("Archer");
        Place(body, 0, 20);
        body.transform.rotation = Quaternion.identity;
        Send(body, "Attack");
        GameObject arrow = ((GameObject[])Field(body.GetComponent<PlayerDistanceAttack>(), "attackPrefab"))[0];
        // The enemy moves onto the flying arrow between two physics steps, as its agent would.
        O("EnemyMelee").transform.position = arrow.transform.position + new Vector3(0, 0, 0.55f);
        Wait(0.02f);
        // The arrow takes 35 from 100.
        Assert.Equal(65, Get<EnemyHealth>("EnemyMelee").currentHealth);
    }

    /// <summary>
    /// The wall talks about the monkey first, then the dragon, and wakes the demon king only once
    /// both flags are cleared.
    /// </summary>
    [Fact]
    public void BossWallOrderMonkeyThenDragonThenKing()
    {
        Choose("Archer");
        BossWall wall = Get<BossWall>("BossWall");
        wall.TriggerDialogue();
        Assert.Equal("The monkey king still rules the forest.", Said);
        wall.isMonkey = false;
        wall.TriggerDialogue();
        Assert.Equal("The dragon still guards the pass.", Said);
        Assert.False(Get<DemonKingBoss>("DemonKing").isActivated);
        wall.isDragon = false;
        wall.TriggerDialogue();
        Assert.True(Get<DemonKingBoss>("DemonKing").isActivated);
    }

    /// <summary>
    /// The crystal counts hits, not damage: two hits of 1000 leave it standing with no baby dragon,
    /// and a third hit of 1 destroys it and leaves exactly one.
    /// </summary>
    [Fact]
    public void CrystalIgnoresTheDamageAmount()
    {
        Choose("Archer");
        DragonCrystal crystal = Get<DragonCrystal>("Crystal1");
        crystal.takeDamage(1000);
        crystal.takeDamage(1000);
        Assert.True(crystal != null);
        Assert.Empty(Object.FindObjectsOfType<BabyDragonMob>());
        crystal.takeDamage(1);
        Assert.True(crystal == null);
        Assert.Single(Object.FindObjectsOfType<BabyDragonMob>());
    }

    /// <summary>
    /// The king picks its move from the player's distance: at z = 435 it stops and punches, at z =
    /// 420 it chases at speed 8, and at z = 405 it stops and attacks from range.
    /// </summary>
    [Fact]
    public void DemonKingChoosesItsAttackByDistance()
    {
        GameObject body = Choose("Archer");
        DemonKingBoss king = Get<DemonKingBoss>("DemonKing");
        Animator anim = Get<Animator>("DemonKing");
        king.isActivated = true;
        Place(body, 0, 435);
        Wait(0.04f);
        Assert.Equal(0f, king.nav.speed);
        Assert.Contains(new[] { "LeftPunch", "RightPunch", "TiredLeftPunch", "TiredRightPunch", "LeftHook", "RightHook", "QuadPunch" },
            name => anim.GetCurrentAnimatorStateInfo(0).IsName(name));
        foreach ((float z, float speed) in new[] { (420f, 8f), (405f, 0f) })
        {
            Place(body, 0, z);
            // These private fields are reset by reflection so that the king decides again on the
            // next frame.
            Field(king, "isAttacking", false);
            Field(king, "timeToAttack", 0f);
            Wait(0.02f);
            Assert.Equal(speed, king.nav.speed);
        }
        Assert.True(anim.GetBool("DistanceAttack") || anim.GetCurrentAnimatorStateInfo(0).IsName("Battlecry"));
    }

    /// <summary>
    /// Each call tests one branch of CheckPlayerHealth, depending on the player's health and lives.
    /// </summary>
    [Fact]
    public void CheckPlayerHealthBranches()
    {
        Choose("Archer");
        GameObject king = O("DemonKing");
        DemonKingBoss boss = king.GetComponent<DemonKingBoss>();
        boss.isActivated = true;
        Place(O("Body"), 50, 440);
        Wait(0.04f);
        Send(king, "CheckPlayerHealth");
        // A healthy player at (50, 440) gives a chase speed of 4.
        Assert.Equal(4f, boss.nav.speed);
        Health.currentHealth = 0;
        Health.livesLeft = 1;
        Send(king, "CheckPlayerHealth");
        // Zero health with one life left slows the king to 0.5.
        Assert.Equal(0.5f, boss.nav.speed);
        Health.livesLeft = 0;
        Send(king, "CheckPlayerHealth");
        // With no lives left the king sits down and its bar is hidden.
        Assert.True(king.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Sit"));
        Assert.False(O("DemonKingHealthBar").activeSelf);
        Health.currentHealth = 15;
        Health.livesLeft = 1;
        Send(king, "CheckPlayerHealth");
        // Low health (15) with a life left triggers the insta-kill camera and drives the health
        // below zero.
        Assert.True(O("InstaKillCamera").activeSelf);
        Assert.False(O("MainCamera").activeSelf);
        Assert.True(Health.currentHealth < 0);
    }

    /// <summary>
    /// Before the king is activated, damage leaves its 500 health unchanged; one frame after
    /// activation, a hit of 100 lands and plays BossHurt.
    /// </summary>
    [Fact]
    public void DemonKingIgnoresDamageUntilItMoves()
    {
        Choose("Archer");
        DemonKingBossHealth health = Get<DemonKingBossHealth>("DemonKing");
        health.takeDamage(100);
        Assert.Equal(500, health.currentHealth);
        Get<DemonKingBoss>("DemonKing").isActivated = true;
        Wait(0.02f);
        health.takeDamage(100);
        Assert.Equal((400, "BossHurt"), (health.currentHealth, Sound));
    }

    [Fact]
    public void RestoreStateGivesBackEachSavedField()
    {
        Choose("Archer");
        var saved = new List<(PersistentGameObject, object)>();
        // Every persistent object's state is captured before the changes so that all of them can
        // be restored together.
        foreach (PersistentGameObject o in Object.FindObjectsOfType<PersistentGameObject>()) saved.Add((o, o.CaptureState()));
        Stats.GetComponent<PlayerLeveling>().getXp(15);
        Get<EnemyHealth>("EnemyMelee").currentHealth = 0;
        Get<EnemyMelee>("EnemyMelee").imDead = true;
        Field(Get<EnemyDistance>("EnemyDistance"), "dmg", 99);
        Place(O("RedDragon"), 5, 5);
        Get<BossWall>("BossWall").isMonkey = false;
        Get<DragonBoss>("DragonBoss").alive = false;
        foreach ((PersistentGameObject o, object state) in saved) o.RestoreState(state);
        PlayerLeveling leveling = Stats.GetComponent<PlayerLeveling>();
        Assert.Equal((0, 10), (leveling.currentExp, leveling.nextLevelExp));
        Assert.Equal(100, Get<EnemyHealth>("EnemyMelee").currentHealth);
        Assert.False(Get<EnemyMelee>("EnemyMelee").imDead);
        Assert.Equal(10, Field(Get<EnemyDistance>("EnemyDistance"), "dmg"));
        // The red dragon, moved to (5, 5), must return to its captured z of 260.
        Assert.Equal(260f, O("RedDragon").transform.position.z);
        Assert.True(Get<BossWall>("BossWall").isMonkey);
        Assert.True(Get<DragonBoss>("DragonBoss").alive);

        Get<DragonBoss>("DragonBoss").alive = false;
        // A state captured while the dragon is dead must, once restored, put it at y = -100.
        Get<DragonBoss>("DragonBoss").RestoreState(Get<DragonBoss>("DragonBoss").CaptureState());
        Assert.Equal(-100f, O("DragonBoss").transform.position.y);
    }
}
