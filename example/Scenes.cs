// The host's scenes: what the game's Unity scenes would hold for its scripts, built in code when a
// scene loads. Each script sits on an object named after its class, except where the scripts rely
// on names; a reference field the scene leaves empty gets a placeholder, as an inspector holds one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.ootii.Cameras;
using ControlFreak2;
using DG.Tweening;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    // Placeholders start inactive (the panels and triggers the scripts switch on), but for these,
    // which the scene shows from the start.
    static readonly HashSet<string> shown = new HashSet<string>
    {
        "handTutorial", "controlButtons", "whistleBtn", "movementStick", "controlBtns", "level3DoorCrossFail",
        "targetEffectOpen", "lookTouchZone", "tutorialHand", "levelTimer", "mission12cameraArea",
        "mission5LevelFailTrigger", "detectionTriggerLvl7", "blurBG", "objectiveText"
    };

    // A material is an asset, so the same one outlives scene loads.
    static readonly Material blurMaterial = new Material { name = "blurMat" };
    /// <summary>
    /// Stops a second Start from adding a second sceneLoaded handler that would build each scene
    /// twice.
    /// </summary>
    static bool hooked;

    /// <summary>Loads "Menu", then with a mission number selects it and loads "Gameplay".</summary>
    public static void Start(int? mission)
    {
        Engine.Reset();
        if (!hooked)
        {
            // Build runs on every scene load, whether from Start, Mission, the scene command or a
            // game script.
            SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
            hooked = true;
        }
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        if (mission != null) Mission(mission.Value);
    }

    /// <summary>As the mission-select screen does: selects the mission and loads "Gameplay".</summary>
    public static void Mission(int mission)
    {
        // Needs GameManager.instance, which exists once the Menu has been built; Start loads the
        // Menu first.
        GameManager.instance.selectedMission = mission;
        SceneManager.LoadScene("Gameplay");
        Engine.Frame();
    }

    static void Build(string scene)
    {
        if (scene == "Menu")
        {
            Script<GameManager>();
            var sound = Script<SoundManager>();
            // The menu music plays on awake; in a reloaded menu it goes with SoundManager's copy.
            sound.menuBGMusic = Child(sound.gameObject, "menuBGMusic").AddComponent<AudioSource>();
            sound.menuBGMusic.Play();
            Script<AdsManager>();
            Script<MenuAds>();
        }
        else if (scene == "Mission Select") Script<MissionSelectAds>();
        else if (scene == "Loading") Script<LoadingAds>();
        else if (scene == "Gameplay") Gameplay();
        // Runs after the scene's builder, so only what it left null gets a placeholder; fields
        // already set keep their values.
        FillPlaceholders();
    }

    static void Gameplay()
    {
        // The name PLAYER matches the default second object of the enter and exit commands.
        var player = new GameObject("PLAYER") { tag = "Player" };
        player.AddComponent<Animator>();
        Capsule(player);
        var control = player.AddComponent<PlayerControl>();
        control.canHit = true;
        control.crouchStandBtn = TouchButton("crouchStandBtn");
        control.walkRunBtn = TouchButton("walkRunBtn");
        player.AddComponent<PlayerScript>().healthDecrement = 0.25f;
        Child(player, "HIT AREA PLAYER");
        // Hitbox reads the owner's Animator, so the Animator added above must come first.
        Hitbox(player, "Hitbox Player");
        Hitbox(player, "Hitbox Player Kick");

        // The spotter stands ahead of the spawn points; the fighter behind them, facing away.
        control.enemy = Guard("Enemy", new Vector3(0, 0, 4), 0).GetComponent<Animator>();
        Guard("EnemyFight", new Vector3(0, 0, -4), 180);

        var gameplay = Script<GameplayManager>();
        gameplay.playerCharacter = player.transform;
        // Sixteen points each: spawn points along z 0, mission-complete spots along z 10.
        gameplay.playerSpawnPoints = Points("Spawn Point", 0);
        gameplay.missionCompleteSpots = Points("Mission Complete Spot", 10);
        gameplay.blurMat = blurMaterial;
        gameplay.speedToBlur = 5;
        gameplay.speedToUnBlur = 5;
        // Named "cameraControllerRig" instead of after its class.
        gameplay.cameraControllerRig = Script<CameraController>("cameraControllerRig");
        gameplay.cameraControllerRig.AnchorOffset = new Vector3(0, 2, 0);
        // Pitched 20 degrees down and turned 90 degrees about the vertical axis.
        gameplay.cameraControllerRig.transform.rotation = Quaternion.Euler(20, 90, 0);
        gameplay.mission10EntranceGate = WithAnimator("mission10EntranceGate");

        Script<GameplaySettingsManager>();
        Script<GameplayAds>();
        Script<ObjectivesScript>();
        Script<ElementsAndPropsScript>();
        Script<ItemsEnabler>();
        var timer = Script<TimerScript>();
        // The level timer starts at 05:00 and counts from the first frame; the pick-lock time
        // waits for its own flags.
        timer.levelTimeLeft = 300;
        timer.pickLockTimeLeft = 30;
        timer.isTimeStarted = true;
        timer.gameTime = true;

        var securityCamera = WithAnimator("Security Camera");
        var detection = Script<CameraDetectionScript>();
        // Parents the detection trigger under the security camera object.
        detection.transform.SetParent(securityCamera.transform);

        var hack = Script<HackDoorScript>();
        hack.gameObject.AddComponent<Animator>();
        hack.cctvCamera = securityCamera;
        hack.detectionTrigger = detection.gameObject;
        hack.cctvCameraLvl7 = WithAnimator("cctvCameraLvl7");
        // Five texts, Correct Code 1 to Correct Code 5, and one button per column 1 to 5, all
        // under the hack object.
        hack.correctCodesTextFields = Texts(hack, "Correct Code", 5);
        hack.hackButtons = Enumerable.Range(1, 5).Select(i => HackButton(hack, i)).ToArray();

        // The keypad's trigger opens the code door on success (missions 11 to 13).
        var codeDoor = new GameObject("Code Door");
        var keypadTrigger = Script<EnterCodeMinigameTriggerScript>();
        keypadTrigger.onCodeSuccess = new UnityEvent();
        keypadTrigger.onCodeSuccess.AddListener(() => codeDoor.SetActive(false));
        var keypad = Script<EnterCodeMinigameScript>();
        keypad.gameObject.AddComponent<Animator>();
        keypad.totalRetries = 3;
        // Refers to the trigger object made just above.
        keypad.currentEnterCodeTrigger = keypadTrigger.gameObject;
        keypad.codesInHand = Texts(keypad, "Code", 4);

        var laserSwitch = Script<DeactivateLaserSwitch>();
        laserSwitch.cutLasers = new UnityEvent();
        // Each pass has its own laser variable, so each listener hides its own laser.
        foreach (var laser in new[] { Child(laserSwitch.gameObject, "Laser 1"), Child(laserSwitch.gameObject, "Laser 2") })
        {
            laserSwitch.cutLasers.AddListener(() => laser.SetActive(false));
        }

        // The locked door wakes first, so it is DoorsScript.instance.
        Door("Door", "Outside Openning Side", "Locked", new Vector3(50, 0, 0));
        // Door 2 is untagged, opens from the inside, and stands 10 units past Door.
        Door("Door 2", "Inside Openning Side", "Untagged", new Vector3(60, 0, 0));
        var lockpick = Script<AnalogLockpickScript>();
        lockpick.triesRemaining = 3;
        lockpick.leftRightLockpickMovementAnimator = WithAnimator("leftRightLockpickMovementAnimator").GetComponent<Animator>();
        // The tween component sits on the same object as the lockpick's animator.
        lockpick.leftRightLockpickMovementAnimator.gameObject.AddComponent<DOTweenAnimation>().id = "Move Out Pick";
    }

    static EnemyAIScript Guard(string name, Vector3 at, float yaw)
    {
        var guard = new GameObject(name);
        guard.transform.position = at;
        guard.transform.rotation = Quaternion.Euler(0, yaw, 0);
        guard.AddComponent<Animator>();
        var agent = guard.AddComponent<NavMeshAgent>();
        Capsule(guard);
        var ai = guard.AddComponent<EnemyAIScript>();
        ai.agent = agent;
        ai.healthDecrement = 0.25f;
        ai.waitOnEachWaypoint = 1;
        // One child serves as both hitArea and bodyHitArea.
        ai.hitArea = ai.bodyHitArea = Child(guard, "HIT AREA ENEMY");
        ai.hitBox1 = Hitbox(guard, "Hitbox Enemy");
        // Two separate children with the same name, one for each hit box field.
        ai.hitBox2 = Hitbox(guard, "Hitbox Enemy");
        Child(guard, "GameObject");
        // The eye sits inside the guard's own collider, so its ray does not hit the guard.
        ai.eye = Child(guard, "Eye").transform;
        // One unit up from the guard's origin; the capsule spans about 0.94 ± 0.95, so from -0.01
        // to 1.89.
        ai.eye.localPosition = new Vector3(0, 1, 0);
        // Private fields, set through Serialized; e.g. Enemy at (0, 0, 4) gets destination (3, 0,
        // 4) and stone point (-3, 0, 4).
        Serialized(ai, "destinationPoint", Point(name + " Destination", at + new Vector3(3, 0, 0)));
        Serialized(ai, "stoneDestinationPoint", Point(name + " Stone Point", at + new Vector3(-3, 0, 0)));
        // Patrols between the guard's start and 2 units along -x.
        ai.patrolPoints = new[] { Point(name + " Patrol Point 1", at), Point(name + " Patrol Point 2", at + new Vector3(-2, 0, 0)) };
        ai.onDeath = new UnityEvent();
        // The listener looks up GameplayManager.instance when a guard dies, not when it is built,
        // so the manager made after the guards is found.
        ai.onDeath.AddListener(() => GameplayManager.instance.CheckForEnemiesKilled());
        return ai;
    }

    static DoorsScript Door(string name, string side, string tag, Vector3 at)
    {
        var door = new GameObject(name);
        door.transform.position = at;
        door.AddComponent<Animator>();
        var trigger = Child(door, side);
        // The side child holds a trigger box and the DoorsScript; the two colliders below are
        // solid.
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        var doors = trigger.AddComponent<DoorsScript>();
        doors.outsideCollider = Child(door, "Outside Collider");
        // Only the outside collider gets the tag: "Locked" for Door, "Untagged" for Door 2.
        doors.outsideCollider.tag = tag;
        doors.outsideCollider.AddComponent<BoxCollider>();
        doors.insideCollider = Child(door, "Inside Collider");
        doors.insideCollider.AddComponent<BoxCollider>();
        return doors;
    }

    static Button HackButton(HackDoorScript hack, int column)
    {
        var button = Child(hack.gameObject, "Hack Button " + column);
        button.AddComponent<Image>();
        Child(button, "Text").AddComponent<Text>().text = "Stop";
        return button.AddComponent<Button>();
    }

    /// <summary>
    /// One new object per call, named after T unless a name is given.
    /// </summary>
    static T Script<T>(string name = null) where T : Component, new() => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Hitbox(GameObject owner, string name)
    {
        var box = Child(owner, name);
        box.AddComponent<HitboxScript>().characterAnimator = owner.GetComponent<Animator>();
        return box;
    }

    static void Capsule(GameObject owner)
    {
        var capsule = owner.AddComponent<CapsuleCollider>();
        // 1.9 tall, centred at 0.94, so it stands from -0.01 to 1.89.
        capsule.center = new Vector3(0, 0.94f, 0);
        capsule.height = 1.9f;
    }

    static GameObject TouchButton(string name)
    {
        var button = new GameObject(name);
        button.AddComponent<TouchButtonSpriteAnimator>();
        return button;
    }

    static GameObject WithAnimator(string name)
    {
        var owner = new GameObject(name);
        owner.AddComponent<Animator>();
        return owner;
    }

    /// <summary>
    /// Names run from 1, e.g. Texts(hack, "Correct Code", 5) gives Correct Code 1 to Correct Code
    /// 5.
    /// </summary>
    static Text[] Texts(Component owner, string name, int count) =>
        Enumerable.Range(1, count).Select(i => Child(owner.gameObject, name + " " + i).AddComponent<Text>()).ToArray();

    static Transform Point(string name, Vector3 at)
    {
        var point = new GameObject(name).transform;
        point.position = at;
        return point;
    }

    /// <summary>One a mission, 0 to 15, each at its own place and heading.</summary>
    static Transform[] Points(string name, float z) => Enumerable.Range(0, 16).Select(i =>
    {
        // Point i stands at x = 0.2 i with yaw 20 i; e.g. point 15 at x 3, yaw 300.
        var point = Point(name + " " + i, new Vector3(i * 0.2f, 0, z));
        point.rotation = Quaternion.Euler(0, i * 20, 0);
        return point;
    }).ToArray();

    static void Serialized(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// Like the inspector: every public or [SerializeField] reference field of a game script left
    /// null (array elements too; an empty array gets one) gets a placeholder named after the
    /// field; an empty text field or UnityEvent gets an empty one, as Unity serialises them.
    /// </summary>
    static void FillPlaceholders()
    {
        var game = typeof(GameManager).Assembly;
        foreach (var script in Engine.Live.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(s => s.GetType().Assembly == game))
        {
            foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Private fields without [SerializeField] stay as they are.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                var type = field.FieldType;
                if (type == typeof(UnityEvent) || type == typeof(string))
                {
                    // Other non-Object fields are left as they are.
                    if (field.GetValue(script) == null) field.SetValue(script, type == typeof(string) ? "" : new UnityEvent());
                }
                else if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
                {
                    var array = (Array)field.GetValue(script);
                    // A guard's patrolPoints already holds two set points, so it is kept; each
                    // null element of a longer array gets its own placeholder, all named after the
                    // field.
                    if (array == null || array.Length == 0) field.SetValue(script, array = Array.CreateInstance(type.GetElementType(), 1));
                    for (int i = 0; i < array.Length; i++)
                    {
                        // The cast makes Unity's equality apply, so a destroyed element counts as
                        // null too.
                        if ((Object)array.GetValue(i) == null) array.SetValue(Placeholder(script, field.Name, type.GetElementType()), i);
                    }
                }
                else if (typeof(Object).IsAssignableFrom(type) && (Object)field.GetValue(script) == null)
                {
                    field.SetValue(script, Placeholder(script, field.Name, type));
                }
            }
        }
    }

    static Object Placeholder(MonoBehaviour owner, string name, Type type)
    {
        // Other Object types, such as assets, are made with a parameterless constructor and are
        // not placed in the scene.
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        var placeholder = new GameObject(name);
        // Active only when the field's name is in shown; e.g. TimerScript's levelTimer starts
        // active, picklockTimer inactive.
        placeholder.SetActive(shown.Contains(name));
        // A point in the world stands on its own; anything else goes with its script's object.
        if (type == typeof(Transform)) return placeholder.transform;
        placeholder.transform.SetParent(owner.transform);
        // A component type is added to the placeholder, e.g. TimerScript.levelTimerText becomes a
        // child levelTimerText with a Text.
        return type == typeof(GameObject) ? placeholder : placeholder.AddComponent(type);
    }
}
