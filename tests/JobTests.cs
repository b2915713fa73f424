/*
 * Drives the game through each job from the fresh Map scene that Play's constructor loads, seeds
 * and runs for one frame. Each fact feeds input axes, key presses and SendMessage calls, advances
 * time with Wait, then checks objects found by name, GameController's state, the cursor lock and
 * the clip last set on the AudioManager's source. Most facts begin with Choose, which drives the
 * truck for one second, waits five for the ride and picks a class, so their timings count from
 * arrival in the fantasy world. Random.InitState(6) just before a hit fixes the damage roll, so
 * the expected health is exact.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;

// One test for each job of ../shared/JOBS.md, in its order.
public class JobTests : Play
{
    /// <summary>
    /// SceneLoader's three load messages each switch the active scene, and both quit buttons must
    /// raise the quit flag.
    /// </summary>
    [Fact]
    public void Job01_ScenesAndMenu()
    {
        Send(O("SceneLoader"), "LoadSettings");
        Assert.Equal("Settings", SceneManager.GetActiveScene().name);
        Send(O("SceneLoader"), "LoadMenu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Send(O("SceneLoader"), "LoadLevel");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        foreach ((string target, string button) in new[] { ("SceneLoader", "QuitGame"), ("PauseGame", "quitButton") })
        {
            // The flag is cleared before each button so the assert sees this button's request and
            // not the one before it.
            Application.quitRequested = false;
            Send(O(target), button);
            Assert.True(Application.quitRequested);
        }
        // Application.quitRequested is static, so it is cleared again here to keep it from
        // carrying into a later fact.
        Application.quitRequested = false;
    }

    /// <summary>
    /// Reloading Map must keep the first GameStatus object and instance, and must not leave a
    /// second copy alongside it.
    /// </summary>
    [Fact]
    public void Job02_GameStatusLivesOn()
    {
        GameStatus first = GameStatus.Instance;
        SceneManager.LoadScene("Map");
        Assert.Same(first.gameObject, O("GameStatus"));
        Assert.Same(first, GameStatus.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameStatus>());
    }

    /// <summary>
    /// First-person walking in the real world, before any class is chosen.
    /// </summary>
    [Fact]
    public void Job03_RealWorldWalk()
    {
        GameObject walker = O("FPSPlayer");
        Input.SetAxis("Vertical", 1);
        Wait(0.2f);
        // Worked number: a forward axis of 1 held for 0.2 s must carry the player 2 units along z,
        // that is 10 units per second, checked to two decimals.
        Assert.Equal(2f, walker.transform.position.z, 2);
        Assert.True(walker.GetComponent<FPSController>().audioWalk.enabled);
        Input.SetAxis("Vertical", 0);
        // One frame with no forward input is enough to switch the walking sound off.
        Wait(0.02f);
        Assert.False(walker.GetComponent<FPSController>().audioWalk.enabled);
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 100);
        Wait(0.02f);
        // A Mouse X of 1 over 0.02 s must turn the body to a yaw of 4 degrees.
        Assert.Equal(4f, walker.transform.eulerAngles.y, 2);
        // The expected 270 is -90 written in the range 0 to 360, so a Mouse Y of 100 must stop the
        // camera's pitch at that angle and not turn it further.
        Assert.Equal(270f, O("FPSCamera").transform.localRotation.eulerAngles.x, 1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    /// <summary>
    /// The truck ride follows the same timing that Choose uses: one second of driving, then five
    /// seconds of travel.
    /// </summary>
    [Fact]
    public void Job04_TruckRide()
    {
        Assert.False(O("FantasyWorld").activeSelf);
        Input.SetAxis("Vertical", 1);
        Wait(1);
        Input.SetAxis("Vertical", 0);
        // By now the truck's director is playing, but the fantasy world stays hidden until the
        // ride is over.
        Assert.Equal(PlayState.Playing, Get<PlayableDirector>("Truck").state);
        Assert.False(O("FantasyWorld").activeSelf);
        Wait(5);
        Assert.True(O("FantasyWorld").activeSelf);
        Assert.True(O("ChooseClass").activeSelf);
        Assert.False(O("RealWorld").activeSelf);
        // The cursor is unlocked so that the class menu can be clicked.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    /// <summary>
    /// Picking Archer must show its body, close the menu, lock the cursor and set the starting
    /// stats at level 1.
    /// </summary>
    [Fact]
    public void Job05_ChooseClass()
    {
        GameObject body = Choose("Archer");
        Assert.True(O("Archer").activeSelf);
        Assert.False(O("ChooseClass").activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(GameState.FreeMove, State);
        Assert.Equal(7f, Stats.speed);
        Assert.Equal(100, Health.currentHealth);
        Assert.Equal("1", Get<UnityEngine.UI.Text>("Level").text);
        // attackPrefab is private and is read by reflection; the Archer must hold ten arrows in
        // it.
        Assert.Equal(10, ((GameObject[])Field(body.GetComponent<PlayerDistanceAttack>(), "attackPrefab")).Length);
        Assert.True(O("NPCsAndEnemies").activeSelf);
        // The boss health bar and the dragon camera stay hidden until those bosses wake.
        Assert.False(O("MonkeyBossHealthBar").activeSelf);
        Assert.False(O("DragonCamera").activeSelf);
    }

    /// <summary>
    /// Third-person movement for the Archer: walking, sprinting, crouching, turning and jumping.
    /// </summary>
    [Fact]
    public void Job06_ThirdPersonMovement()
    {
        GameObject body = Choose("Archer");
        Input.SetAxis("Vertical", 1);
        Wait(0.5f);
        // Worked number: half a second at the base speed of 7 gives 3.5 units along z.
        Assert.Equal(3.5f, body.transform.position.z, 1);
        // Shift must double the speed to 14 and Control must lower it to 3; after each key is
        // released, one frame must bring the speed back to 7.
        foreach ((KeyCode key, float speed) in new[] { (KeyCode.LeftShift, 14f), (KeyCode.LeftControl, 3f) })
        {
            Input.Press(key);
            Wait(0.1f);
            Assert.Equal(speed, Stats.speed);
            Input.Release(key);
            Wait(0.02f);
            Assert.Equal(7f, Stats.speed);
        }
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        Wait(0.04f);
        // After 0.04 s of sideways input the yaw must lie strictly between 1 and 89 degrees, so
        // the body turns toward +x gradually and does not snap.
        Assert.InRange(body.transform.eulerAngles.y, 1f, 89f);
        Wait(1);
        Assert.Equal(90f, body.transform.eulerAngles.y, 0);
        Assert.True(body.transform.position.x > 5f);
        Input.SetAxis("Horizontal", 0);

        // Space only starts the Jump animation; the fact sends ProcessJump and JumpAnimation
        // itself, in that order and 0.1 s apart, as the animation's events would.
        Press(KeyCode.Space);
        Assert.True(Stats.anim.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
        Send(body, "ProcessJump");
        Wait(0.1f);
        Send(body, "JumpAnimation");
        Wait(0.2f);
        Assert.True(body.transform.position.y > 2.5f);
        Wait(2);
        // Two seconds later the body must be back on the ground at y = 1, to three decimals.
        Assert.Equal(1f, body.transform.position.y, 3);
    }

    /// <summary>
    /// Pausing and resuming in the real world, first with Escape and then with the resume button.
    /// </summary>
    [Fact]
    public void Job07_Pause()
    {
        Press(KeyCode.Escape);
        // F is pressed while paused, and the state must still be Paused afterwards.
        Press(KeyCode.F);
        Assert.Equal(GameState.Paused, State);
        Assert.True(O("PauseMenu").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Press(KeyCode.Escape);
        Assert.Equal(GameState.FreeMove, State);
        Assert.False(O("PauseMenu").activeSelf);
        Press(KeyCode.Escape);
        // The pause started by the Escape just above is ended by the menu button instead; that
        // path must also lock the cursor again.
        Send(O("PauseGame"), "resumeButton");
        Assert.Equal(GameState.FreeMove, State);
        Assert.False(O("PauseMenu").activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    /// <summary>
    /// Talking to the NPC: E opens the dialogue, F moves to the next sentence, and F after the last
    /// one closes it.
    /// </summary>
    [Fact]
    public void Job08_TalkToNpc()
    {
        Choose("Archer");
        Press(KeyCode.E);
        Assert.Equal(GameState.Interacting, State);
        Assert.Equal("Old Man", Get<UnityEngine.UI.Text>("Name").text);
        Assert.Equal("Welcome, traveller.", Said);
        Wait(3);
        // After three seconds of talking the NPC must have turned to a yaw of 180 degrees.
        Assert.Equal(180f, O("NPC").transform.eulerAngles.y, 0);
        Press(KeyCode.F);
        Assert.Equal("The castle lies to the north.", Said);
        Press(KeyCode.F);
        Assert.False(O("DialogueBox").activeSelf);
        Assert.Equal(GameState.FreeMove, State);
    }

    /// <summary>
    /// Melee with the fist against an enemy placed 1.5 units ahead.
    /// </summary>
    [Fact]
    public void Job09_MeleeAttack()
    {
        Choose("Archer");
        GameObject body = O("Body");
        Place(O("EnemyMelee"), 0, 1.5f);
        Press(KeyCode.Mouse0);
        Assert.True(Stats.anim.GetCurrentAnimatorStateInfo(0).IsName("LeftFist"));
        // The key press only starts the LeftFist animation; damage lands when ProcessAttack is
        // sent, as its animation event would send it.
        Send(body, "ProcessAttack");
        // One punch takes 25 from the enemy's 100.
        Assert.Equal(75, Get<EnemyHealth>("EnemyMelee").currentHealth);
        // Three more punches follow, each 1.1 s after the one before; the fourth punch in the row
        // must play the special hit sound and show the combo effect.
        for (int i = 0; i < 3; i++)
        {
            Wait(1.1f);
            Press(KeyCode.Mouse0);
        }
        Assert.Equal("PlayerSpecialHit", Sound);
        Assert.True(O("ComboEffect").activeSelf);
    }

    /// <summary>
    /// Distance attacks: picking the bow with the scroll wheel, aiming with the right button, and
    /// firing arrows.
    /// </summary>
    [Fact]
    public void Job10_DistanceAttack()
    {
        GameObject body = Choose("Archer");
        Scroll(1);
        Assert.True(Stats.weapons[1]);
        Input.Press(KeyCode.Mouse1);
        Wait(0.1f);
        // The aim camera is up after 0.1 s, but the reticle only appears by 0.3 s.
        Assert.True(O("AimCamera").activeSelf);
        Assert.False(O("AimReticle").activeSelf);
        Wait(0.2f);
        Assert.True(O("AimReticle").activeSelf);
        Input.Release(KeyCode.Mouse1);
        Wait(0.02f);
        Assert.False(O("AimCamera").activeSelf);
        Assert.True(O("PlayerCamera").activeSelf);
        Press(KeyCode.Mouse0);
        Assert.True(Stats.anim.GetCurrentAnimatorStateInfo(0).IsName("Shooting"));

        // The body stands at z = 20 facing +z and the enemy at z = 36, so every arrow flies
        // straight at the enemy.
        Place(body, 0, 20);
        body.transform.rotation = Quaternion.identity;
        Place(O("EnemyMelee"), 0, 36);
        EnemyHealth health = Get<EnemyHealth>("EnemyMelee");
        // The enemy's health is raised to 1000 so that it survives all eleven shots.
        health.currentHealth = 1000;
        GameObject arrow = ((GameObject[])Field(body.GetComponent<PlayerDistanceAttack>(), "attackPrefab"))[0];
        // The eleventh arrow is the first again, fired from where it returned, still held by the enemy.
        for (int shot = 1; shot <= 11; shot++)
        {
            Send(body, "Attack");
            Wait(0.2f);
            // Each arrow takes 35, so after shot n the health is 1000 - 35n; for example, 615
            // after the eleventh.
            Assert.Equal(1000 - 35 * shot, health.currentHealth);
            // A hitting arrow is parented to the enemy it struck.
            Assert.Same(O("EnemyMelee").transform, arrow.transform.parent);
            Wait(1);
        }
        // After the last wait the first arrow is at z = -900.
        Assert.Equal(-900f, arrow.transform.position.z, 2);
    }

    /// <summary>
    /// Player damage, death, respawn and game over, with two lives.
    /// </summary>
    [Fact]
    public void Job11_PlayerHealth()
    {
        Choose("Archer");
        Random.InitState(6);
        // Seed 6 makes the damage roll take exactly the 20 asked for: 100 to 80.
        Health.takeDamage(20);
        Assert.Equal(80, Health.currentHealth);
        Assert.Equal("PlayerDamage", Sound);
        Health.takeDamage(999);
        Assert.Equal(GameState.Dead, State);
        // A lethal hit sets the state to Dead and uses up one life, leaving one.
        Assert.Equal(1, Health.livesLeft);
        // About two seconds later the player is back in free movement with full health.
        Wait(2.02f);
        Assert.Equal(GameState.FreeMove, State);
        Assert.Equal(100, Health.currentHealth);
        Health.takeDamage(999);
        Wait(2.02f);
        // Losing the last life shows the lose screen, hides the HUD and unlocks the cursor.
        Assert.Equal(0, Health.livesLeft);
        Assert.True(O("Lose").activeSelf);
        Assert.False(O("HUD").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    /// <summary>
    /// Killing the red dragon gives enough experience for one level.
    /// </summary>
    [Fact]
    public void Job12_Leveling()
    {
        Choose("Archer");
        Get<EnemyHealth>("RedDragon").takeDamage(100);
        Wait(4.1f);
        PlayerLeveling leveling = Stats.GetComponent<PlayerLeveling>();
        Assert.Equal(2, Stats.level);
        // Level 1 needs 10 experience (see the saved state in RuleTests), so these values fit a
        // reward of 20: 10 fill level 1 and 10 carry toward level 2's threshold of 20.
        Assert.Equal((10, 20), (leveling.currentExp, leveling.nextLevelExp));
        Assert.Equal((110, 110), (Stats.maxHealth, Health.currentHealth));
        Assert.Equal((30, 40), (Stats.meleeDamage, Stats.distanceDamage));
        Assert.Equal("2", Get<UnityEngine.UI.Text>("Level").text);
        // The slider shows the same experience and threshold as the leveling component.
        Assert.Equal((10f, 20f), (leveling.slider.value, leveling.slider.maxValue));
    }

    /// <summary>
    /// The melee enemy chases, attacks, takes damage, dies and is moved away.
    /// </summary>
    [Fact]
    public void Job13_EnemyMeleeAndHealth()
    {
        GameObject body = Choose("Archer");
        GameObject enemy = O("EnemyMelee");
        Place(body, -20, 40);
        Wait(0.5f);
        // The player stands at (-20, 40); within half a second the enemy must have come closer,
        // below z = 47.
        Assert.True(enemy.transform.position.z < 47f);
        Wait(0.5f);
        Assert.True(enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attack"));
        Random.InitState(6);
        // With seed 6 the enemy's Attack message takes 15 from 100.
        Send(enemy, "Attack");
        Assert.Equal(85, Health.currentHealth);

        EnemyHealth health = enemy.GetComponent<EnemyHealth>();
        health.takeDamage(30);
        Assert.Equal((70, "enemyHit1"), (health.currentHealth, Sound));
        Assert.True(O("Blood").activeSelf);
        health.takeDamage(100);
        Assert.True(enemy.GetComponent<EnemyMelee>().imDead);
        Assert.Equal("deathSoundEnemy", Sound);
        Assert.False(O("EnemyMeleeHealthBar").activeSelf);
        // About four seconds after dying the enemy is at y = -100 and the player has gained 5
        // experience.
        Wait(4.1f);
        Assert.Equal(-100f, enemy.transform.position.y);
        Assert.Equal(5, Stats.GetComponent<PlayerLeveling>().currentExp);
    }

    /// <summary>
    /// The distance enemy casts at, shoots at and backs away from the player.
    /// </summary>
    [Fact]
    public void Job13_EnemyDistance()
    {
        GameObject body = Choose("Archer");
        GameObject enemy = O("EnemyDistance");
        Place(body, 20, 35);
        Wait(0.1f);
        Assert.True(O("CastEffect").activeSelf);
        // With the player at (20, 35) the enemy must face yaw 180, toward -z.
        Assert.Equal(180f, enemy.transform.eulerAngles.y, 0);
        Random.InitState(6);
        // dmg is set to 20 by reflection, so the shot takes 20 from 100.
        Field(enemy.GetComponent<EnemyDistance>(), "dmg", 20);
        Send(enemy, "Shoot");
        Assert.Equal("Electricity", Sound);
        Wait(1.5f);
        Assert.Equal(80, Health.currentHealth);
        // The shot's ArrowScript object is gone once it has hit.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ArrowScript>());
        Place(body, 20, 47);
        Wait(0.5f);
        // With the player moved up to z = 47, the enemy must end beyond z = 51 within half a
        // second.
        Assert.True(enemy.transform.position.z > 51f);
    }

    /// <summary>
    /// The monkey boss wakes up, attacks, gives up the chase and dies.
    /// </summary>
    [Fact]
    public void Job14_MonkeyBoss()
    {
        GameObject body = Choose("Archer");
        GameObject monkey = O("MonkeyBoss");
        MonkeyBoss boss = monkey.GetComponent<MonkeyBoss>();
        Place(body, 0, 95);
        Wait(0.02f);
        // Standing at z = 95 wakes the boss and shows its bar within one frame.
        Assert.True(boss.isActivated);
        Assert.True(O("MonkeyBossHealthBar").activeSelf);
        Wait(0.5f);
        Assert.True(monkey.transform.position.z < 148f);
        // The player is placed 2 units on the -z side of the boss so that its attacks connect.
        Place(body, monkey.transform.position.x, monkey.transform.position.z - 2);
        Random.InitState(6);
        Send(monkey, "AttackMace");
        Send(monkey, "AttackArm");
        Send(monkey, "AttackFoot");
        // With seed 6 the three attacks take 20, 10 and 25, so health ends at 45.
        Assert.Equal(100 - 20 - 10 - 25, Health.currentHealth);
        Wait(6);
        Assert.True(monkey.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attackWhirl")
            || monkey.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("comboKick"));
        Place(body, 0, 0);
        Wait(0.02f);
        // Going back to the origin must put the boss back to sleep and hide its bar.
        Assert.False(boss.isActivated);
        Assert.False(O("MonkeyBossHealthBar").activeSelf);
        monkey.GetComponent<EnemyHealth>().takeDamage(300);
        // The boss's death clears the wall's monkey flag.
        Assert.False(Get<BossWall>("BossWall").isMonkey);
    }

    /// <summary>
    /// The dragon's cutscene and its fire attack.
    /// </summary>
    [Fact]
    public void Job15_DragonWakesAndBurns()
    {
        GameObject body = Choose("Archer");
        DragonBoss dragon = Get<DragonBoss>("DragonBoss");
        Place(body, 0, 215);
        Wait(0.02f);
        // Reaching z = 215 starts a cinematic in which the dragon camera replaces the main one.
        Assert.Equal(GameState.Cinematic, State);
        Assert.True(O("DragonCamera").activeSelf);
        Assert.False(O("MainCamera").activeSelf);
        Wait(1.02f);
        Assert.True(dragon.isActivated);
        Assert.True(O("Fire").activeSelf);
        Wait(3);
        // About four seconds in, control and the main camera are back and the dragon's bar is
        // shown.
        Assert.Equal(GameState.FreeMove, State);
        Assert.True(O("MainCamera").activeSelf);
        Assert.True(dragon.healthBar.activeSelf);

        Place(body, 0, 285);
        Random.InitState(6);
        Send(O("DragonBoss"), "startFire");
        Wait(0.02f);
        // With seed 6 one burst of fire at z = 285 takes 40 from 100.
        Assert.Equal(60, Health.currentHealth);
        dragon.stopFire();
        Send(O("DragonBoss"), "startFire");
        Wait(0.02f);
        // Starting the fire again after stopFire leaves the health at 60 for that frame.
        Assert.Equal(60, Health.currentHealth);
    }

    /// <summary>
    /// Breaking both crystals and killing the baby dragons and the red dragon ends the dragon
    /// fight.
    /// </summary>
    [Fact]
    public void Job15_CrystalsAndMobsKillTheDragon()
    {
        Choose("Archer");
        var crystals = new[] { Get<DragonCrystal>("Crystal1"), Get<DragonCrystal>("Crystal2") };
        foreach (DragonCrystal crystal in crystals)
            for (int i = 0; i < 3; i++) crystal.takeDamage(50);
        Wait(0.02f);
        // Three hits per crystal destroy it by the next frame; == null is true here because the
        // destroyed objects compare equal to null.
        Assert.True(crystals[0] == null && crystals[1] == null);
        GameObject[] babies = { O("BabyDragon"), O("BabyDragon#2") };
        // Each destroyed crystal leaves a baby dragon, one at x = 8 and one at x = -8.
        Assert.Equal((8f, -8f), (babies[0].transform.position.x, babies[1].transform.position.x));
        foreach (GameObject mob in new[] { babies[0], babies[1], O("RedDragon") }) Send(mob, "Disappear");
        Assert.False(Get<DragonBoss>("DragonBoss").alive);
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Assert.False(Get<BossWall>("BossWall").isDragon);
    }

    /// <summary>
    /// The wall turns the player back while the monkey king lives.
    /// </summary>
    [Fact]
    public void Job16_BossWall()
    {
        GameObject body = Choose("Archer");
        Place(body, 0, 397);
        Input.SetAxis("Vertical", 1);
        Wait(0.5f);
        Input.SetAxis("Vertical", 0);
        // The player starts at z = 397 and walks toward +z, yet must end at z = 380, and the
        // wall's monkey line is shown.
        Assert.Equal(380f, body.transform.position.z);
        Assert.Equal(GameState.Interacting, State);
        Assert.Equal("The monkey king still rules the forest.", Said);
    }

    /// <summary>
    /// The demon king's start, beam, punch and death, ending in victory.
    /// </summary>
    [Fact]
    public void Job17_DemonKing()
    {
        GameObject body = Choose("Archer");
        GameObject king = O("DemonKing");
        Place(body, 0, 405);
        BossWall wall = Get<BossWall>("BossWall");
        // Both earlier bosses are marked dead so that the wall starts the king's fight.
        wall.isMonkey = wall.isDragon = false;
        wall.TriggerDialogue();
        Wait(0.02f);
        Assert.True(king.GetComponent<DemonKingBoss>().isMoving);
        Assert.True(O("DemonKingHealthBar").activeSelf);
        Assert.True(king.GetComponent<Animator>().GetBool("StartMoving"));
        Random.InitState(6);
        Send(king, "Kamehameha");
        Assert.True(O("Kamehameha").activeSelf);
        // Waits frame by frame for up to two seconds until the beam first lands, taking 10.
        for (int i = 0; i < 100 && Health.currentHealth == 100; i++) Wait(0.02f);
        Assert.Equal(90, Health.currentHealth);
        // No second hit within the next 0.46 s, then one more 10 within 0.06 s after that, so the
        // beam hits about half a second apart.
        Wait(0.46f);
        Assert.Equal(90, Health.currentHealth);
        Wait(0.06f);
        Assert.Equal(80, Health.currentHealth);
        Wait(2);
        Assert.False(O("Kamehameha").activeSelf);

        int before = Health.currentHealth;
        Place(body, 0, 438);
        Random.InitState(6);
        Send(king, "PunchAttack");
        // With seed 6 the punch takes 25 from whatever health the beam left.
        Assert.Equal(before - 25, Health.currentHealth);
        DemonKingBossHealth health = king.GetComponent<DemonKingBossHealth>();
        health.takeDamage(500);
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Wait(4.02f);
        // About four seconds after the king dies the player has reached level 5.
        Assert.Equal(5, Stats.level);
        Wait(2);
        Assert.True(O("Victory").activeSelf);
        // Two seconds later the victory screen is shown, and the state is Dead.
        Assert.Equal(GameState.Dead, State);
    }

    /// <summary>
    /// The frog croaks from the start, runs once the player comes near, and stops when the game
    /// pauses.
    /// </summary>
    [Fact]
    public void Job18_Frog()
    {
        GameObject body = Choose("Archer");
        GameObject frog = O("Frog");
        Assert.Equal("Frog", Sound);
        Assert.False(frog.GetComponent<Animator>().GetBool("Run"));
        Place(body, 0, 30);
        Wait(0.5f);
        Assert.True(frog.GetComponent<Animator>().GetBool("Run"));
        // Worked number: 3 + 13.75 × 0.5 = 9.875; the frog's z must be near this, to the nearest
        // whole unit, after half a second of running.
        Assert.Equal(3f + 13.75f * 0.5f, frog.transform.position.z, 0);
        Press(KeyCode.Escape);
        Vector3 stopped = frog.transform.position;
        Wait(0.5f);
        // Pausing with Escape must freeze the frog where it was and disable its navigation agent.
        Assert.Equal(stopped.z, frog.transform.position.z);
        Assert.False(frog.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
    }

    /// <summary>
    /// Saving and restoring the player and an enemy.
    /// </summary>
    [Fact]
    public void Job19_Saving()
    {
        GameObject body = Choose("Archer");
        PersistentGameObject saved = body.GetComponent<PersistentGameObject>();
        var state = (Dictionary<string, object>)saved.CaptureState();
        // The captured player state holds one entry per component, in this order.
        Assert.Equal(new[] { "PlayerStats", "PlayerHealth", "PlayerLeveling" }, state.Keys);
        Place(body, 5, 5);
        Stats.level = 4;
        Health.currentHealth = 1;
        saved.RestoreState(state);
        // Restoring must bring back the level, the health and the position taken at capture.
        Assert.Equal((1, 100, 0f), (Stats.level, Health.currentHealth, body.transform.position.z));
        string id = saved.Id;
        Send(body, "GenerateId");
        Assert.NotEqual(id, saved.Id);
        // GenerateId must replace the id with a new one that parses as a GUID.
        Assert.True(System.Guid.TryParse(saved.Id, out _));

        // An enemy killed, then given back a save from when it lived, can be hurt again.
        GameObject enemy = O("EnemyMelee");
        object alive = enemy.GetComponent<PersistentGameObject>().CaptureState();
        EnemyHealth health = enemy.GetComponent<EnemyHealth>();
        health.takeDamage(100);
        Wait(4.1f);
        enemy.GetComponent<PersistentGameObject>().RestoreState(alive);
        health.takeDamage(30);
        Assert.Equal(70, health.currentHealth);
        Assert.True(O("EnemyMeleeHealthBar").activeSelf);
        // The restored enemy must no longer have any position axis frozen.
        Assert.Equal(RigidbodyConstraints.None, enemy.GetComponent<Rigidbody>().constraints & RigidbodyConstraints.FreezePosition);
    }

    /// <summary>
    /// Volume settings from PlayerPrefs and the audio managers.
    /// </summary>
    [Fact]
    public void Job20_SoundAndSettings()
    {
        // The preferences are written before Choose so that the objects it brings up read these
        // volumes.
        PlayerPrefs.SetFloat("player volume", 0.5f);
        PlayerPrefs.SetFloat("enemies volume", 0.25f);
        try
        {
            Choose("Archer");
            // Four audio sources on the body must have the player volume of 0.5.
            Assert.Equal(4, System.Linq.Enumerable.Count(O("Body").GetComponents<AudioSource>(), source => source.volume == 0.5f));
            Assert.Equal(0.25f, ((AudioSource)Field(Get<EnemyDistance>("EnemyDistance"), "audioRun")).volume);
        }
        finally
        {
            // The finally block resets both volumes to 1 even when an assert fails, since the
            // stored preferences outlive this fact.
            PlayerPrefs.SetFloat("player volume", 1f);
            PlayerPrefs.SetFloat("enemies volume", 1f);
        }
        Get<AudioManager>("AudioManager").Play("BossDead");
        // Play must set the AudioManager's clip to the named sound and start its source.
        Assert.Equal("BossDead", Sound);
        Assert.True(Get<AudioSource>("AudioManager").isPlaying);
        // DesactiveMusic must stop the music source.
        Get<MusicTrigger>("Music").DesactiveMusic();
        Assert.False(Get<AudioSource>("Music").isPlaying);
    }
}
