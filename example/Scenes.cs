// The engine's part of loading a scene: each builder makes the objects that the scene would hold,
// with their scripts and the fields that the engine's scene reader would set. Blank placeholders
// stand for art and sound.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Clip names for AudioManager, which plays a clip only when its name equals the requested
    /// string exactly, case included; an unlisted name plays nothing.
    /// </summary>
    private static readonly string[] soundNames =
    {
        "PlayerDamage", "PlayerJump", "PlayerSpecialHit", "enemyHit1", "deathSoundEnemy", "EnemiePunch", "Electricity",
        "Frog", "MaceSoundMonke", "ArmHitMonke", "FootHitMonke", "BossPunch", "BossTiredHit", "BossCut", "GrowlBoss",
        "KameHameHa", "BossHurt", "BossDead"
    };

    /// <summary>
    /// Settings reuses the menu builder, so it holds the same two objects as Menu; Map builds those
    /// too before its world.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu", BuildMenu);
        SceneManager.Register("Settings", BuildMenu);
        SceneManager.Register("Map", BuildMap);
    }

    // The live object of that name: the newest active one; where none is active, the newest hidden
    // one whose parent is active, then any other. NAME#2, NAME#3 and so on are the others, in that
    // same order.
    public static GameObject Named(string name)
    {
        string[] parts = name.Split('#');
        // A missing or unreadable suffix means the first: "Door#2" is number 2, "Door" and
        // "Door#x" are 1, "A#B#C" is 1 of "A", and "#0" or a negative number gives null.
        int number = parts.Length == 2 && int.TryParse(parts[1], out int n) ? n : 1;
        // Reverse puts the newest first and OrderBy keeps that order within each rank. In a
        // freshly built Map both Body objects sit under hidden rigs and rank 2, so "Body" is the
        // Warrior's and "Body#2" the Archer's.
        return Engine.Objects.Where(o => o.name == parts[0]).Reverse()
            .OrderBy(o => o.activeInHierarchy ? 0 : o.transform.parent == null || o.transform.parent.gameObject.activeInHierarchy ? 1 : 2)
            .ElementAtOrDefault(number - 1);
    }

    private static void BuildMenu()
    {
        Add<GameStatus>(Obj("GameStatus"));
        Add<SceneLoader>(Obj("SceneLoader"));
    }

    private static void BuildMap()
    {
        BuildMenu();
        var fantasy = Obj("FantasyWorld");
        var real = Obj("RealWorld");
        // DeathPos is a root 100 units below the origin; the controller also receives both world
        // roots.
        Add<GameController>(Obj("GameController"), ("deathPos", Obj("DeathPos", null, new Vector3(0, -100, 0)).transform),
            ("fantasyWorld", fantasy), ("realWorld", real));
        var audio = Obj("AudioManager");
        // The source added here is the one AudioManager plays through and the one Status reads the
        // current clip from.
        Add<AudioManager>(audio, ("sounds", soundNames.Select(Clip).ToArray()), ("audioSource", audio.AddComponent<AudioSource>()));
        var music = Obj("Music").AddComponent<AudioSource>();
        // The music starts at build time, before any script has run; MusicTrigger gets this same
        // source, so stopping it ends this track.
        music.Play();
        Add<MusicTrigger>(music.gameObject, ("music", music));
        var dialogue = Obj("DialogueManager");
        var box = Obj("DialogueBox", dialogue);
        // The name and sentence texts sit under DialogueBox, which is passed as the canvas, so
        // Status shows them while that box is active.
        Add<DialogueManager>(dialogue, ("nameText", Obj("Name", box).AddComponent<Text>()),
            ("dialogueText", Obj("Sentence", box).AddComponent<Text>()), ("dialogueCanvas", box));
        // PauseMenu is built hidden as a root, where Status finds it by name once shown.
        Add<PauseGame>(Obj("PauseGame"), ("canvas", Hidden(Obj("PauseMenu"))));

        // The real world: the first-person walk to the truck.
        Solid(Obj("RealGround", real, new Vector3(0, -0.5f, 0)), new Vector3(40, 1, 40)).gameObject.layer = LayerMask.NameToLayer("Ground");
        // The walker starts at z 0 and the truck's trigger, 4 deep around z 8, spans z 6 to 10.
        var walker = Obj("FPSPlayer", real, new Vector3(0, 1, 0), "Player");
        walker.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
        Add<FPSController>(walker, ("audioWalk", walker.AddComponent<AudioSource>()));
        // As a child 0.6 up, the camera sits at height 1.6 and moves with the walker.
        var walkerCamera = Obj("FPSCamera", walker, new Vector3(0, 0.6f, 0), "MainCamera");
        walkerCamera.AddComponent<Camera>();
        Add<MouseLook>(walkerCamera, ("playerBody", walker.transform));
        var truck = Obj("Truck", real, new Vector3(0, 1, 8));
        Solid(truck, new Vector3(4, 2, 4)).isTrigger = true;
        truck.AddComponent<PlayableDirector>();
        // ChooseClass is built hidden as a root and handed to the truck script; Status lists it
        // once shown.
        var chooser = Hidden(Obj("ChooseClass"));
        Add<TruckAnim>(truck, ("chooseClass", chooser));

        // The fantasy world: the characters, and the encounters north of their start.
        Solid(Obj("FantasyGround", fantasy, new Vector3(0, -0.5f, 225)), new Vector3(200, 1, 550)).gameObject.layer = LayerMask.NameToLayer("Ground");
        // NPCsAndEnemies starts hidden, so nothing under it gets frame updates until it is shown;
        // PlayerStats receives it.
        var npcs = Hidden(Obj("NPCsAndEnemies", fantasy));
        // Objects under the hidden Prefabs root get no frame updates; scripts reach them through
        // their prefab fields.
        var prefabs = Hidden(Obj("Prefabs"));
        var castleEntrance = Obj("CastleEntrance", fantasy, new Vector3(0, 1, 380));
        var arrow = Projectile("Arrow", prefabs, 0.2f);
        Add<ArrowDistanceAttack>(arrow);
        var missile = Projectile("Missile", prefabs, 0.5f);
        Add<MissileDistanceAttack>(missile);
        // Archer: speed 7, 100 health, 25 melee and 35 distance damage with the arrow; Warrior has
        // 150 health, 35 melee, 25 distance and the missile.
        var archer = Character("Archer", ClassOf(7f, 100, 25, 35, arrow), npcs, castleEntrance, fantasy);
        var warrior = Character("Warrior", ClassOf(7f, 150, 35, 25, missile), npcs, castleEntrance, fantasy);
        Add<ChooseClass>(chooser, ("archer", archer), ("warrior", warrior));

        var npc = Obj("NPC", npcs, new Vector3(0, 1, 10));
        Solid(npc, new Vector3(1, 2, 1));
        Add<NPC>(npc, ("canTalkCanvas", Obj("TalkPrompt", npc, new Vector3(0, 1.5f, 0)).AddComponent<Canvas>()), ("dialogues", new List<Dialogue>
        {
            Talk("Old Man", "Welcome, traveller.", "The castle lies to the north."),
            Talk("Old Man", "Beware the monkey in the forest.")
        }));
        var door = Obj("Door", npcs, new Vector3(-10, 1, 0));
        Solid(door, new Vector3(1, 2, 1));
        Add<Door>(door, ("doorObject", Obj("DoorPanel", door)));
        // TestDummy is on the Enemy layer, which the melee attack's enemyLayer mask selects.
        var dummy = Obj("TestDummy", npcs, new Vector3(10, 1, 0), "Enemy", "Enemy");
        Solid(dummy, new Vector3(1, 2, 1));
        Add<testDummy>(dummy);
        var frog = Obj("Frog", npcs, new Vector3(3, 1, 3));
        frog.AddComponent<Animator>();
        frog.AddComponent<NavMeshAgent>();
        Add<Frog>(frog);

        // Enemy takes health then xp: 100 and 5 here.
        var melee = Enemy("EnemyMelee", npcs, new Vector3(-20, 1, 50), 100, 5);
        Add<EnemyMelee>(melee, ("audioRun", melee.AddComponent<AudioSource>()), ("attackPoint", Obj("AttackPoint", melee, new Vector3(0, 0, 1)).transform),
            ("followRange", 15f), ("attackRange", 2f));
        var shot = Projectile("EnemyProjectile", prefabs, 0.3f);
        // Add returns the script, which EnemyDistance takes as its arrow field rather than the
        // projectile object.
        var shotScript = Add<ArrowScript>(shot, ("damage", 10));
        var caster = Enemy("EnemyDistance", npcs, new Vector3(20, 1, 50), 100, 5);
        // anim is the Animator that Enemy already added, so the script drives the body's own
        // animator.
        Add<EnemyDistance>(caster, ("audioRun", caster.AddComponent<AudioSource>()), ("shootPoint", Obj("ShootPoint", caster, new Vector3(0, 0.5f, 1.5f)).transform),
            ("arrow", shotScript), ("anim", caster.GetComponent<Animator>()), ("dmg", 10), ("efect", Hidden(Obj("CastEffect", caster))),
            ("runningRange", 5f), ("shootingRange", 20f));

        var monkey = Enemy("MonkeyBoss", npcs, new Vector3(0, 1, 150), 300, 50);
        // The health bar comes from Named, since Enemy returns only the body and names the bar
        // MonkeyBossHealthBar.
        Add<MonkeyBoss>(monkey, ("attackPointMace", Obj("MacePoint", monkey, new Vector3(0, 0, 1.5f)).transform),
            ("attackPointArm", Obj("ArmPoint", monkey, new Vector3(0, 0, 1.5f)).transform), ("attackPointFoot", Obj("FootPoint", monkey, new Vector3(0, -0.5f, 1.5f)).transform),
            ("healthBar", Named("MonkeyBossHealthBar")), ("audioWalk", monkey.AddComponent<AudioSource>()), ("attackRange", 3f));

        var dragon = Obj("DragonBoss", npcs, new Vector3(0, 1, 300));
        dragon.transform.rotation = Quaternion.Euler(0, 180, 0);
        // The dragon is built directly, not through Enemy, so it has no Rigidbody, NavMeshAgent or
        // EnemyHealth; its bar and slider go to DragonBoss.
        Solid(dragon, new Vector3(6, 2, 6));
        dragon.AddComponent<Animator>();
        var dragonBar = Obj("DragonHealthBar", dragon);
        // The fire trigger is 24 deep at local z 14; with the dragon turned 180 degrees it lies
        // south of it, from world z 298 down to 274.
        Add<DragonBoss>(dragon, ("fire", Obj("Fire", dragon)), ("collider", Fire("DragonFire", dragon, new Vector3(12, 4, 24), 14)),
            ("dragonCam", Obj("DragonCamera", dragon, new Vector3(0, 5, -20))), ("healthBar", dragonBar), ("slider", dragonBar.AddComponent<Slider>()),
            ("fireAudio", dragon.AddComponent<AudioSource>()));
        // DragonCamera was made inside the field list, so it is found by name to get its Camera.
        Named("DragonCamera").AddComponent<Camera>();
        Persistent(dragon);
        // The baby dragon lives under hidden Prefabs at the origin and is handed to both crystals.
        var baby = Enemy("BabyDragon", prefabs, Vector3.zero, 50, 10);
        Add<BabyDragonMob>(baby, ("attackPoint", Obj("AttackPoint", baby, new Vector3(0, 0, 1)).transform), ("followRange", 20f), ("attackRange", 3f),
            ("damage", 15), ("audioWalk", baby.AddComponent<AudioSource>()));
        for (int i = 0; i < 2; i++)
        {
            // i = 0 gives Crystal1 at x -8 and i = 1 gives Crystal2 at x 8, both at z 270; their
            // distinct names keep their persistent Ids apart.
            var crystal = Obj("Crystal" + (i + 1), npcs, new Vector3(i == 0 ? -8 : 8, 1, 270), "Enemy", "Enemy");
            Solid(crystal, new Vector3(1, 2, 1));
            Add<DragonCrystal>(crystal, ("dragonPrefab", baby));
            Persistent(crystal);
        }
        // RedDragon faces south like the dragon; its 6-deep fire at local z 3 covers world z 260
        // down to 254.
        var red = Enemy("RedDragon", npcs, new Vector3(0, 1, 260), 100, 20);
        red.transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<RedDragonMob>(red, ("attackPoint", Obj("AttackPoint", red, new Vector3(0, 0, 1)).transform), ("fire", Obj("RedFire", red)),
            ("collider", Fire("RedDragonFire", red, new Vector3(2, 2, 6), 3)), ("followRange", 20f), ("attackRange", 4f));

        // The wall is a trigger 200 wide at z 400, as wide as the fantasy ground, between the
        // castle entrance at 380 and the king at 440.
        var wall = Obj("BossWall", npcs, new Vector3(0, 2, 400), "BossWall");
        Solid(wall, new Vector3(200, 4, 2)).isTrigger = true;
        Add<BossWall>(wall, ("dialogueMonkey", Talk("Guard", "The monkey king still rules the forest.")),
            ("dialogueDragon", Talk("Guard", "The dragon still guards the pass.")));
        Persistent(wall);

        // The king is built directly and gets DemonKingBossHealth instead of EnemyHealth: 500
        // health, 100 xp, and the hidden root Victory screen.
        var king = Obj("DemonKing", npcs, new Vector3(0, 1, 440), "Enemy", "Enemy");
        king.transform.rotation = Quaternion.Euler(0, 180, 0);
        Solid(king, new Vector3(1, 2, 1));
        king.AddComponent<Animator>();
        king.AddComponent<NavMeshAgent>().speed = 3.5f;
        // The beam starts hidden one unit in front of the king, who faces south, so at world z
        // 439.
        var beam = Hidden(Obj("Kamehameha", king, new Vector3(0, 0, 1)));
        beam.AddComponent<ParticleSystem>();
        Add<KamehamehaAttack>(beam);
        Add<DemonKingBoss>(king, ("kamehameha", beam), ("meleeAttackPoint", Obj("MeleeAttackPoint", king, new Vector3(0, 0, 1.5f)).transform),
            ("instaKillCamera", Hidden(Obj("InstaKillCamera", king, new Vector3(0, 2, 4)))), ("audioWalk", king.AddComponent<AudioSource>()));
        var kingBar = Hidden(Obj("DemonKingHealthBar", king));
        Add<DemonKingBossHealth>(king, ("maxHealth", 500), ("givenXp", 100), ("healthBar", kingBar), ("slider", kingBar.AddComponent<Slider>()),
            ("particleBloodEffect", Hidden(Obj("Blood", king))), ("victory", Hidden(Obj("Victory"))));
    }

    // A player character: its rig holds the body with the player scripts, the cameras and the HUD.
    private static GameObject Character(string name, PlayerClasses playerClass, GameObject npcs, GameObject castleEntrance, GameObject fantasy)
    {
        // The rig starts hidden under the fantasy root, so the whole character stays inactive
        // until the rig is shown.
        var rig = Hidden(Obj(name, fantasy));
        var body = Obj("Body", rig, new Vector3(0, 1, 0), "Player", "Player");
        var controller = body.AddComponent<CharacterController>();
        controller.size = new Vector3(1, 2, 1);
        body.AddComponent<Rigidbody>();
        body.AddComponent<Animator>();
        var mainCamera = Obj("MainCamera", rig, new Vector3(0, 3, -6), "MainCamera");
        mainCamera.AddComponent<Camera>();
        var hud = Obj("HUD", rig);
        var weaponSelected = Obj("WeaponSelected", hud).AddComponent<Image>();
        // playerClass is the rig's name, which Status prints as the class.
        Add<PlayerStats>(body, ("playerClasses", playerClass), ("npcsAndEnemies", npcs), ("playerClass", name));
        Add<PlayerHealth>(body, ("hud", hud), ("lose", Hidden(Obj("Lose", rig))), ("slider", Obj("HealthBar", hud).AddComponent<Slider>()),
            ("packEffects", new List<GameObject> { Hidden(Obj("HitEffect", body)), Hidden(Obj("ReviveEffect", body)) }));
        Add<PlayerLeveling>(body, ("lvlText", Obj("Level", hud).AddComponent<Text>()), ("slider", Obj("ExperienceBar", hud).AddComponent<Slider>()));
        // Both attack scripts share one WeaponSelected image; the sprites are named so Show
        // reveals which attack is selected.
        Add<PlayerDistanceAttack>(body, ("weaponSelected", weaponSelected), ("distanceAttackSprite", new Sprite { name = "DistanceSprite" }),
            ("weapon", Hidden(Obj("Bow", body))), ("mainCamera", mainCamera), ("playerCamera", Obj("PlayerCamera", rig, new Vector3(0, 3, -6))),
            ("aimCamera", Hidden(Obj("AimCamera", rig, new Vector3(1, 2, -3)))), ("aimReticle", Hidden(Obj("AimReticle", hud))), ("playerBody", body),
            ("attackPoint", Obj("ShootPoint", body, new Vector3(0, 0, 1.5f)).transform), ("audioVariable", body.AddComponent<AudioSource>()));
        // GetMask returns an int while the field is a LayerMask; the cast is needed because
        // reflection doesn't apply the implicit conversion.
        Add<PlayerMeleeAttack>(body, ("weaponSelected", weaponSelected), ("meleeAttackSprite", new Sprite { name = "MeleeSprite" }),
            ("weapon", Hidden(Obj("Sword", body))), ("attackPoint", Obj("AttackPoint", body, new Vector3(0, 0, 1)).transform),
            ("enemyLayer", (LayerMask)LayerMask.GetMask("Enemy")), ("packEffects", new List<GameObject> { Hidden(Obj("ComboEffect", body)) }),
            ("audioVariable", body.AddComponent<AudioSource>()));
        // Each audio field gets its own AudioSource, five on the body in all.
        Add<PlayerMovement>(body, ("controller", controller), ("cam", mainCamera.transform), ("groundCheck", Obj("GroundCheck", body, new Vector3(0, -1, 0)).transform),
            ("groundMask", (LayerMask)LayerMask.GetMask("Ground")), ("audioWalk", body.AddComponent<AudioSource>()), ("audioRun", body.AddComponent<AudioSource>()),
            ("audioCrouch", body.AddComponent<AudioSource>()), ("castleEntrance", castleEntrance.transform));
        Add<PlayerInteractions>(body, ("source", Obj("InteractionSource", body, new Vector3(0, 0.5f, 0)).transform));
        // Both characters' bodies are named Body, so their persistent Ids are equal.
        Persistent(body);
        return rig;
    }

    private static PlayerClasses ClassOf(float speed, int maxHealth, int meleeDamage, int distanceDamage, GameObject prefab)
    {
        // Each class gets its own instance and its own clips named Melee, DistanceCharge and
        // Distance.
        var playerClass = ScriptableObject.CreateInstance<PlayerClasses>();
        playerClass.speed = speed;
        playerClass.maxHealth = maxHealth;
        playerClass.meleeDamage = meleeDamage;
        playerClass.distanceDamage = distanceDamage;
        playerClass.distanceAttackPrefab = prefab;
        playerClass.audioMelee = Clip("Melee");
        playerClass.audioDistanceCharge = Clip("DistanceCharge");
        playerClass.audioDistance = Clip("Distance");
        return playerClass;
    }

    // An enemy body that can be hurt, with its health bar and blood effect.
    private static GameObject Enemy(string name, GameObject parent, Vector3 position, int maxHealth, int givenXp)
    {
        var enemy = Obj(name, parent, position, "Enemy", "Enemy");
        Solid(enemy, new Vector3(1, 2, 1));
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<NavMeshAgent>();
        // The bar is named after the enemy and sits 1.5 above it, which is how Named later finds
        // MonkeyBossHealthBar.
        var bar = Obj(name + "HealthBar", enemy, new Vector3(0, 1.5f, 0));
        Add<EnemyHealth>(enemy, ("healthBar", bar), ("particleBloodEffect", Hidden(Obj("Blood", enemy))), ("slider", bar.AddComponent<Slider>()),
            ("givenXp", givenXp), ("maxHealth", maxHealth));
        Persistent(enemy);
        return enemy;
    }

    private static GameObject Projectile(string name, GameObject parent, float size)
    {
        // Projectiles are tagged Arrow and get a cube collider with sides of the given size, plus
        // a Rigidbody.
        var projectile = Obj(name, parent, Vector3.zero, "Arrow");
        Solid(projectile, new Vector3(size, size, size));
        projectile.AddComponent<Rigidbody>();
        return projectile;
    }

    // A fire trigger in front of its owner, which faces south.
    private static GameObject Fire(string name, GameObject owner, Vector3 size, float reach)
    {
        // Placed reach units ahead along the owner's local z, so the owner's rotation decides
        // where the fire lands.
        var fire = Obj(name, owner, new Vector3(0, 0, reach), "DragonFire");
        Solid(fire, size).isTrigger = true;
        return fire;
    }

    private static Dialogue Talk(string name, params string[] sentences) => new Dialogue { name = name, sentences = sentences };
    private static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// The Id is the object's name at the time of the call.
    /// </summary>
    private static void Persistent(GameObject o) => Add<PersistentGameObject>(o, ("Id", o.name));

    private static GameObject Obj(string name, GameObject parent = null, Vector3 position = default, string tag = "Untagged", string layer = "Default")
    {
        var o = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        if (parent != null) o.transform.parent = parent.transform;
        // Position and rotation are set after parenting, so they are local: a child follows its
        // parent's facing, and a root gets them in world space.
        o.transform.localPosition = position;
        o.transform.localRotation = Quaternion.identity;
        return o;
    }

    private static GameObject Hidden(GameObject o)
    {
        // Children of a hidden object are inactive in the hierarchy too, so one call hides a whole
        // subtree.
        o.SetActive(false);
        return o;
    }

    private static Collider Solid(GameObject o, Vector3 size)
    {
        // Returned so callers can mark the collider a trigger or reach its object.
        var collider = o.AddComponent<Collider>();
        collider.size = size;
        return collider;
    }

    // Adds a script and sets its fields, private ones too, as the engine's scene reader does.
    private static T Add<T>(GameObject o, params (string field, object value)[] fields) where T : Component, new()
    {
        // Fields are set before any Awake, since Engine.Build awakens the new roots only after the
        // builder returns.
        T component = o.AddComponent<T>();
        foreach ((string field, object value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }
}
