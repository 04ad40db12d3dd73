/*
 * Builds the gameplay scene in code. It makes the HUD first, then a SceneManager root that carries
 * the scene manager, the passenger handler and the minimap handler, then three mode handlers under
 * that root, the pickup and drop triggers, the garage cars and the world objects. Each component's
 * fields are wired to objects made before it. The static tables hold the layout as plain numbers:
 * junction positions, the junctions each road leads to, and x, z, yaw triples for places.
 * Player.Start calls RegisterPrefabs before any scene loads, and it registers Build as the builder
 * of "Gameplay".
 */
using System.Collections.Generic;
using MapPath;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The gameplay scene ("Gameplay") and the prefabs it loads: what the editor holds. A square of
/// roads (Junction (0) to (3), with Junction (4) east of it), four pickup and four drop points on
/// them, the player's car in garage order, the HUD, a red light, rings, a car park, pedestrians,
/// a worker and a bus, water and a wall. The car's body mesh is imported lying down, so its up
/// axis points out of the car's back, as the pickup, drop and red light triggers read it.
/// </summary>
public static class GameplayScene
{
    /// <summary>
    /// Each name is both a prefab's name under "Passengers/" and the list handed to
    /// PassengerHandler.PassengersPrefabs, so sharing this one array keeps the two in step.
    /// </summary>
    static readonly string[] PassengerNames = { "Man", "Woman" };

    /// <summary>
    /// Junction positions on the ground plane: 0 (0,0), 1 (200,0), 2 (200,200) and 3 (0,200) form a
    /// 200-unit square, and 4 (400,0) lies 200 further east of junction 1.
    /// </summary>
    static readonly Vector3[] Junctions = { V(0, 0), V(200, 0), V(200, 200), V(0, 200), V(400, 0) };
    /// <summary>
    /// Roads[i] lists the junctions that junction i leads to. The path 0→1→2→3→0 runs round the
    /// square, 1 also leads to 4, and 4 leads nowhere. RoadMap indexes signals with these values
    /// directly, so each must be a valid index into Junctions.
    /// </summary>
    static readonly int[][] Roads = { new[] { 1 }, new[] { 2, 4 }, new[] { 3 }, new[] { 0 }, new int[0] };
    /// <summary>
    /// Each triple is x, z, yaw. Pickup points sit 6 units outside a road and face it: (100,-6,0)
    /// is south of road 0→1 facing +z, and (206,100,-90) is east of road 1→2 facing -x. The fourth
    /// point is on road 1→4.
    /// </summary>
    static readonly float[][] Pickups = { P(100, -6, 0), P(206, 100, -90), P(100, 206, 180), P(300, -6, 0) };
    /// <summary>
    /// Drop points use the same 6-unit offset and face their roads: one each on road 1→2, road 2→3,
    /// road 3→0 (x = -6, yaw 90 facing +x) and road 1→4. The table's length sets how many drop
    /// triggers RidePoints makes.
    /// </summary>
    static readonly float[][] Drops = { P(206, 150, -90), P(150, 206, 180), P(-6, 100, 90), P(350, -6, 0) };
    /// <summary>
    /// Car start places sit 2 units off the road, yawed along the direction of travel: yaw 90 faces
    /// +x on road 0→1, 0 faces +z on road 1→2, and 270 faces -x on road 2→3. Career uses all five;
    /// the mission loop in Build uses only the first four.
    /// </summary>
    static readonly float[][] RideStarts = { P(80, -2, 90), P(202, 80, 0), P(120, 202, 270), P(280, -2, 90), P(60, -2, 90) };
    /// <summary>
    /// Spawn places for career and free mode lie on roads 0→1, 1→2 and 2→3, with the same 2-unit
    /// offset and travel-facing yaws.
    /// </summary>
    static readonly float[][] Spawns = { P(40, -2, 90), P(202, 40, 0), P(160, 202, 270) };

    /// <summary>
    /// Lifts an x, z pair onto the ground plane with y = 0.
    /// </summary>
    static Vector3 V(float x, float z)
    {
        return new Vector3(x, 0f, z);
    }

    /// <summary>
    /// Packs a place as a three-element array; Places reads index 0 as x, 1 as z and 2 as yaw.
    /// </summary>
    static float[] P(float x, float z, float yaw)
    {
        return new[] { x, z, yaw };
    }

    public static void RegisterPrefabs()
    {
        // Registers prefabs under path names: the two passengers under "Passengers/", the map
        // arrow, and two traffic cars under the traffic vehicles path.
        foreach (string name in PassengerNames)
        {
            GameObject passenger = SceneKit.Prefab(name, typeof(Animator), typeof(Collider));
            // The exact name string decides the flag: "Man" gets IsMale true and "Woman" false.
            passenger.AddComponent<PersonController>().IsMale = name == "Man";
            EngineHost.RegisterPrefab("Passengers/" + name, passenger);
        }
        EngineHost.RegisterPrefab("Map_Arrow", SceneKit.Prefab("Map_Arrow", typeof(MeshRenderer)));
        foreach (string name in new[] { "ShellyPath", "Mercedes_Benz" })
        {
            EngineHost.RegisterPrefab("Vehicles/MultiLevelParkingVehicles/Traffic/" + name,
                SceneKit.Prefab(name, typeof(Rigidbody), typeof(Collider), typeof(RCC_CarControllerV3)));
        }
    }

    /// <summary>
    /// Order matters here. The camera exists before Hud stores it, the HUD exists before anything
    /// that keeps it, and the career and mission handlers exist before RidePoints hands them to
    /// each trigger. The modes are fully configured before they are switched off.
    /// </summary>
    public static void Build()
    {
        RCC_Camera camera = SceneKit.Add<RCC_Camera>("MainCamera");
        camera.gameObject.AddComponent<Camera>();
        SubMenusManager subMenus = SceneKit.Add<SubMenusManager>("SubMenus");
        subMenus.background = SceneKit.Make("Background", subMenus.gameObject, null, false);

        HUDMenuEventListner hud = Hud(camera);

        GameObject root = SceneKit.Make("SceneManager", null, "SceneManager");
        SceneManagerScript scene = root.AddComponent<SceneManagerScript>();
        PassengerHandler passengers = root.AddComponent<PassengerHandler>();
        MiniMapHandler map = root.AddComponent<MiniMapHandler>();
        // MiniMap also stores its camera on the HUD, so it has to run after Hud.
        map.miniMap = MiniMap(hud);
        map.mapPathManager = RoadMap();

        CareerModeHandler career = SceneKit.Add<CareerModeHandler>("CareerMode", root);
        MissionModeHandler missions = SceneKit.Add<MissionModeHandler>("MissionMode", root);
        FreeModeHandler free = SceneKit.Add<FreeModeHandler>("FreeMode", root);

        GameObject points = SceneKit.Make("RidePoints", root);
        passengers.PassengersPrefabs = PassengerNames;
        passengers.hud = hud;
        // Pickup and drop triggers share one RidePoints parent. Each trigger receives both mode
        // handlers, which is why career and missions are created first.
        passengers.PassengerStartingPosition = RidePoints<PickupPointTrigger>("Pickup", Pickups, points, career, missions);
        passengers.PassengerEndingPosition = RidePoints<DropPointTrigger>("Drop", Drops, points, career, missions);

        career.passengerhandler = passengers;
        career.SpawnPosition = Places("CareerSpawn", Spawns, career.gameObject);
        career.careerModeLevelPlayerSpawnPositions = Places("CareerLevel", RideStarts, career.gameObject);
        // Five entries, one per careerModeLevelPlayerSpawnPositions place; each value is below the
        // four pickup points' count.
        career.FirstPassengerSpawnPosition = new[] { 0, 1, 2, 3, 0 };
        career.LevelLocks = new[] { SceneKit.Make("Lock0", career.gameObject, null, false), SceneKit.Make("Lock1", career.gameObject, null, false) };
        career.DirectionArrow = SceneKit.Make("CareerArrow", career.gameObject);

        missions.passengerhandler = passengers;
        missions.hud = hud;
        float[][] missionStarts = new float[MenuScene.MissionCount][];
        missions.FirstPassengerSpawnPosition = new int[MenuScene.MissionCount];
        // The six missions reuse the first four RideStarts places in turn. i % 4 gives starts 0,
        // 1, 2, 3, 0, 1 and the same numbers for FirstPassengerSpawnPosition, so RideStarts[4] is
        // not used by missions.
        for (int i = 0; i < MenuScene.MissionCount; i++)
        {
            missionStarts[i] = RideStarts[i % 4];
            missions.FirstPassengerSpawnPosition[i] = i % 4;
        }
        missions.CarSpawningPosition = Places("MissionSpawn", missionStarts, missions.gameObject);
        missions.LevelLocks = new[] { SceneKit.Make("MissionLock", missions.gameObject, null, false) };
        missions.DirectionArrow = SceneKit.Make("MissionArrow", missions.gameObject);

        free.SpawnPositions = Places("FreeSpawn", Spawns, free.gameObject);
        // The three mode objects are switched off only after all their fields are set, so the
        // scene starts with every mode object inactive.
        career.gameObject.SetActive(false);
        missions.gameObject.SetActive(false);
        free.gameObject.SetActive(false);

        scene.hud = hud;
        scene.rccCamera = camera;
        scene.map = map;
        scene.CareerMode = career;
        scene.MissionHandler = missions;
        scene.FreeMode = free;
        // The car spawn point (80, -2, yaw 90) is the same place as RideStarts[0].
        scene.vehicleSpawnPoint = SceneKit.At(SceneKit.Make("CarSpawn", root), 80f, 0f, -2f, 90f);
        // One car per garage slot, CarCount in all. Each car gets its own VehicleHandler points
        // but shares the one HUD.
        scene.vehicles = new GameObject[MenuScene.CarCount];
        for (int i = 0; i < MenuScene.CarCount; i++)
        {
            scene.vehicles[i] = Car(hud);
        }

        World(hud);
    }

    /// <summary>
    /// Makes one child of parent per triple, named name plus its index (for example
    /// "CareerSpawn0"), placed at (x, 0, z) and turned to the yaw. An empty table gives an empty
    /// array.
    /// </summary>
    static GameObject[] Places(string name, float[][] places, GameObject parent)
    {
        GameObject[] result = new GameObject[places.Length];
        for (int i = 0; i < places.Length; i++)
        {
            result[i] = SceneKit.At(SceneKit.Make(name + i, parent), places[i][0], 0f, places[i][1], places[i][2]);
        }
        return result;
    }

    /// <summary>PickupPoint0.. or DropPoint0..: hidden triggers, each with its marker as first child.</summary>
    static GameObject[] RidePoints<T>(string kind, float[][] places, GameObject parent, CareerModeHandler career, MissionModeHandler missions) where T : MonoBehaviour
    {
        GameObject[] result = Places(kind + "Point", places, parent);
        for (int i = 0; i < result.Length; i++)
        {
            // The marker is made before the collider and trigger script are added, so it is the
            // point's first child and sits at the point's own origin.
            SceneKit.Make(kind + "Marker" + i, result[i]).transform.localPosition = Vector3.zero;
            result[i].AddComponent<Collider>().isTrigger = true;
            T trigger = result[i].AddComponent<T>();
            // T is only known to be a MonoBehaviour, so these type tests choose which trigger
            // class to wire. Any other T gets no mode handlers.
            if (trigger is PickupPointTrigger pickup)
            {
                pickup.CareerMode = career;
                pickup.MissionMode = missions;
            }
            else if (trigger is DropPointTrigger drop)
            {
                drop.CareerMode = career;
                drop.MissionMode = missions;
            }
            result[i].SetActive(false);
        }
        return result;
    }

    static HUDMenuEventListner Hud(RCC_Camera camera)
    {
        GameObject go = SceneKit.Make("HUD", null, "Hud");
        // The HUD canvas starts disabled. Player.Shown treats everything under a disabled Canvas
        // as hidden, so none of the HUD's texts print until the canvas is enabled.
        go.AddComponent<Canvas>().enabled = false;
        HUDMenuEventListner hud = go.AddComponent<HUDMenuEventListner>();
        hud.rccCamera = camera;
        hud._controls = SceneKit.Add<Canvas>("Controls", go);
        GameObject controls = hud._controls.gameObject;
        hud.steerControls = SceneKit.Make("SteerControls", controls);
        hud.steeringWheel = SceneKit.Add<RCC_UISteeringWheelController>("SteeringWheel", hud.steerControls);
        hud.touchControls = SceneKit.Make("TouchControls", controls);
        hud.titlControls = SceneKit.Make("TiltControls", controls);
        hud.gearBox = SceneKit.Make("GearBox", controls);
        hud.mapGO = SceneKit.Make("MapView", go);
        hud.fuelTime = SceneKit.Add<Fuel_Time>("FuelTime", go);
        hud.fuelTime.enabled = false;

        // Tweened leaves each tween disabled, so nothing animates until a tween is enabled. The
        // indicator and engine fields keep only the tween's object.
        hud.btnleftIndiOff = Tweened<TweenScale>("btnleftIndiOff", go).gameObject;
        hud.btnrightIndiOff = Tweened<TweenScale>("btnrightIndiOff", go).gameObject;
        hud.btnengineOff = Tweened<TweenScale>("btnengineOff", go).gameObject;
        // Once enabled, the respawn button's tween scales to 1.2 × 1.2 and back in PingPong style,
        // taking half a second each way.
        TweenScale pulse = Tweened<TweenScale>("RespawnButton", go);
        pulse.to = new Vector3(1.2f, 1.2f, 1f);
        pulse.style = UITweener.Style.PingPong;
        pulse.duration = 0.5f;
        hud.respawnBtn = pulse.gameObject;
        hud.forwardButton = SceneKit.Make("ForwardButton", go);
        // The dialogue box gets its text and image children before it is switched off, so both
        // exist under it while it is hidden.
        hud.DialogueBox = Tweened<TweenPosition>("DialogueBox", go).gameObject;
        hud.DialogueBoxText = SceneKit.Add<Text>("DialogueText", hud.DialogueBox);
        hud.DialogueBoxImage = SceneKit.Add<Image>("DialogueImage", hud.DialogueBox);
        hud.DialogueBox.SetActive(false);
        hud.redLightViolation = Tweened<TweenPosition>("RedLightViolation", go).gameObject;
        hud.redLightViolation.SetActive(false);

        GameObject faces = SceneKit.Make("Faces", go, null, false);
        hud.SmilingPassenger = Picture("SmilingFace", faces, "Smiling");
        hud.ConfusedPassenger = Picture("ConfusedFace", faces, "Confused");
        hud.AngryPassenger = Picture("AngryFace", faces, "Angry");
        hud.MalePassengerImage = Picture("MaleFace", faces, "Male");
        hud.FemalePassengerImage = Picture("FemaleFace", faces, "Female");
        hud.DriverImage = Picture("DriverFace", faces, "Driver");
        // PassengerReaction starts with its own "Smiling" sprite and sits directly under the HUD,
        // outside the Faces group.
        hud.PassengerReaction = Picture("PassengerFace", go, "Smiling");

        hud.rideCompletePopup = SceneKit.Make("RideComplete", go);
        hud.rideCompleteCash = SceneKit.Add<Text>("RideCash", hud.rideCompletePopup);
        hud.rideCompleteXP = SceneKit.Add<Text>("RideXP", hud.rideCompletePopup);
        hud.rideCompletePenalty = SceneKit.Add<Text>("RidePenalty", hud.rideCompletePopup);
        hud.rideCompletePopup.SetActive(false);
        hud.missionObjectivePopup = SceneKit.Make("MissionObjective", go);
        hud.missionObjectiveText = SceneKit.Add<Text>("MissionObjectiveText", hud.missionObjectivePopup);
        hud.missionObjectivePopup.SetActive(false);
        // Each counter is a holder object named for it with a Text named name + "Label" inside;
        // for example "Timer" holds "TimerLabel". The holder goes out to the GameObject field and
        // the Text is returned.
        hud.timerLabel = Counter("Timer", go, out hud.timerGo);
        hud.violationLabel = Counter("Violations", go, out hud.violationGo);
        hud.crashesLable = Counter("Crashes", go, out hud.crashesGo);
        hud.passengersLabel = Counter("Passengers", go, out hud.passengersGo);
        hud.cashEarnedLable = Counter("Cash", go, out hud.cashEarnedGo);

        hud.tutorialPanel = SceneKit.Make("Tutorial", go, null, false);
        hud.TutorialContainer = SceneKit.Add<UIWidget>("TutorialSteps", hud.tutorialPanel);
        // The array is fixed at three labels and the loop indexes it by steps.Length, so adding a
        // step without growing the array would throw. Only the first label starts active.
        hud.TutorialLabels = new UILabel[3];
        string[] steps = { "Drive with the pedals", "Steer to turn", "Pick up passengers" };
        for (int i = 0; i < steps.Length; i++)
        {
            hud.TutorialLabels[i] = SceneKit.Add<UILabel>("TutorialStep" + (i + 1), hud.TutorialContainer.gameObject);
            hud.TutorialLabels[i].text = steps[i];
            hud.TutorialLabels[i].gameObject.SetActive(i == 0);
        }
        hud.ShowTutorialButtons = SceneKit.Make("TutorialButtons", hud.tutorialPanel);
        hud.CloseTutorialButton = SceneKit.Make("TutorialClose", hud.tutorialPanel, null, false);
        hud.startTutorial = SceneKit.Make("TutorialStart", go, null, false);
        hud.BottomPanel = SceneKit.Make("BottomPanel", go);
        // BottomPanel is the only entry in both tutorial lists.
        hud.objectsToDisableOnTutorial = new[] { hud.BottomPanel };
        hud.tutorialObjects = new[] { hud.BottomPanel };

        hud.nearSignalObject = SceneKit.Make("SignalIcon", go, null, false);
        hud.redSignalOn = SceneKit.Make("RedOn", hud.nearSignalObject);
        hud.redSignalOff = SceneKit.Make("RedOff", hud.nearSignalObject);
        hud.greenSignalOn = SceneKit.Make("GreenOn", hud.nearSignalObject);
        hud.greenSignalOff = SceneKit.Make("GreenOff", hud.nearSignalObject);

        // hud.target is not assigned anywhere above, so the object destroyed just below has to
        // come from this Fill call. A null target there would throw at hud.target.gameObject.
        SceneKit.Fill(hud, "licenseUpgradedPopup careerModeObjectivePopup missionObectiveButton btnleftIndiOn btnrightIndiOn btnHazardON btnhazardOn btnengineOn btnGearReverse");
        // The HUD's target is the car SceneManagerScript places, not a placeholder.
        Object.Destroy(hud.target.gameObject);
        hud.target = null;
        return hud;
    }

    /// <summary>
    /// Adds the tween on a new child named after it and disables it, so it does not play by itself.
    /// </summary>
    static T Tweened<T>(string name, GameObject parent) where T : UITweener
    {
        T tween = SceneKit.Add<T>(name, parent);
        tween.enabled = false;
        return tween;
    }

    /// <summary>
    /// Each face is backed by a blank 1×1 texture, so the sprite's name is the only thing that
    /// tells the pictures apart.
    /// </summary>
    static Image Picture(string name, GameObject parent, string sprite)
    {
        Image image = SceneKit.Add<Image>(name, parent);
        image.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0f, 0f));
        image.sprite.name = sprite;
        return image;
    }

    static Text Counter(string name, GameObject parent, out GameObject counter)
    {
        counter = SceneKit.Make(name, parent);
        return SceneKit.Add<Text>(name + "Label", counter);
    }

    static MapManager MiniMap(HUDMenuEventListner hud)
    {
        MapManager map = SceneKit.Add<MapManager>("MiniMap");
        // The map camera is a child of the minimap, and the same Camera is shared with the HUD
        // through hud.mapCamera.
        map.mapCam = SceneKit.Add<Camera>("MapCamera", map.gameObject);
        map.playerIndicator = SceneKit.At(SceneKit.Make("PlayerMarker", map.gameObject), 0f, 977f, 0f).transform;
        hud.mapCamera = map.mapCam;
        return map;
    }

    /// <summary>The junctions, named "Junction (n)" as MapSignal reads its index, and the route's markers.</summary>
    static MapSignalManager RoadMap()
    {
        MapSignalManager roads = SceneKit.Add<MapSignalManager>("Roads");
        MapSignal[] signals = new MapSignal[Junctions.Length];
        for (int i = 0; i < Junctions.Length; i++)
        {
            signals[i] = SceneKit.Add<MapSignal>("Junction (" + i + ")", roads.gameObject);
            signals[i].transform.position = Junctions[i];
        }
        // Links are set in a second pass because a road can lead to a junction made later (1→2,
        // 1→4) as well as back to one made earlier (3→0), so every signal must exist before any
        // list refers to it. Each list is new, so junction 4 ends with an empty one.
        for (int i = 0; i < Junctions.Length; i++)
        {
            signals[i].leadsToSignals = new List<MapSignal>();
            foreach (int next in Roads[i])
            {
                signals[i].leadsToSignals.Add(signals[next]);
            }
        }
        roads.mapRouteMaker = SceneKit.Add<MapRouteMaker>("Route");
        return roads;
    }

    /// <summary>One garage slot's car for SceneManagerScript.vehicles: Car/Model/CarBody is the "Player" collider.</summary>
    static GameObject Car(HUDMenuEventListner hud)
    {
        // The car and its CarBody both carry the "Player" tag. The Car object goes through
        // EngineHost.Prefab first and is built up afterwards.
        GameObject car = EngineHost.Prefab(SceneKit.Make("Car", null, "Player"));
        car.AddComponent<Rigidbody>();
        car.AddComponent<Animator>();
        car.AddComponent<RCC_CarControllerV3>();
        VehicleHandler handler = car.AddComponent<VehicleHandler>();
        // VehicleHandler points are local to the car, with x to the right and z forward. The front
        // points sit at z = 2.5, the back points at -2.5, the corner points at x = ±1.2, and
        // RightMid and PassengerPosition at 1.5 on the right. PassengerPosition is turned -90 so
        // it faces the car.
        handler.Arrow = SceneKit.At(SceneKit.Make("Arrow", car), 0f, 2f, 0f);
        handler.PassengerPosition = SceneKit.At(SceneKit.Make("PassengerPosition", car), 1.5f, 0f, 0f, -90f);
        handler.PassengerSittingPosition = SceneKit.At(SceneKit.Make("PassengerSittingPosition", car), 0.5f, 0.6f, -0.5f);
        handler.LeftFront = SceneKit.At(SceneKit.Make("LeftFront", car), -1.2f, 0f, 2.5f);
        handler.RightFront = SceneKit.At(SceneKit.Make("RightFront", car), 1.2f, 0f, 2.5f);
        handler.RightMid = SceneKit.At(SceneKit.Make("RightMid", car), 1.5f, 0f, 0f);
        handler.RightBack = SceneKit.At(SceneKit.Make("RightBack", car), 1.2f, 0f, -2.5f);
        handler.LeftBack = SceneKit.At(SceneKit.Make("LeftBack", car), -1.2f, 0f, -2.5f);
        GameObject body = SceneKit.Make("CarBody", SceneKit.Make("Model", car), "Player");
        // Only CarBody gets the -90° turn about x, so the VehicleHandler points above keep the
        // car's own axes.
        body.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        body.AddComponent<Collider>();
        SceneKit.Add<AudioSource>("EngineSound", car);
        car.AddComponent<VehicleSound>();
        car.AddComponent<WheelControllerGenericNew>();
        // Every car's WaterSplash and respawnTrigger receive the single HUD passed in.
        car.AddComponent<WaterSplash>().hud = hud;
        car.AddComponent<respawnTrigger>().HUD = hud;
        return car;
    }

    /// <summary>
    /// Places a named object at (x, 0, z) with a Collider. Callers that need a trigger set
    /// isTrigger themselves.
    /// </summary>
    static GameObject Solid(string name, float x, float z, string tag = null, GameObject parent = null)
    {
        GameObject go = SceneKit.At(SceneKit.Make(name, parent, tag), x, 0f, z);
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>Red light, traffic light, rings, car park, pedestrians, worker, bus, water, wall.</summary>
    static void World(HUDMenuEventListner hud)
    {
        // The red light trigger sits on road 0→1 at x = 150, turned 180° in yaw; its traffic light
        // stands 6 units south of it.
        GameObject redLight = Solid("RedLight", 150f, 0f);
        redLight.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        redLight.GetComponent<Collider>().isTrigger = true;
        redLight.AddComponent<RedLightTrigger>().hud = hud;
        GameObject trafficLight = SceneKit.At(SceneKit.Make("TrafficLight0"), 150f, 0f, -6f);
        // The lambda reads hud.NearToSignal each time it is called and does nothing while that has
        // no handler, so handlers added after building still receive the calls.
        trafficLight.AddComponent<TSTrafficLight>().nearPlayer = (near, lamp) => hud.NearToSignal?.Invoke(near, lamp);
        trafficLight.AddComponent<TrafficLightsCounter>();

        RingsManager rings = SceneKit.Add<RingsManager>("Rings");
        rings.rings = new GameObject[4];
        // Four rings at x = 20, 40, 60 and 80 along z = 200, on the road between junctions 3 and
        // 2; only Ring0 starts active.
        for (int i = 0; i < rings.rings.Length; i++)
        {
            rings.rings[i] = Solid("Ring" + i, 20f + 20f * i, 200f, null, rings.gameObject);
            rings.rings[i].GetComponent<Collider>().isTrigger = true;
            rings.rings[i].AddComponent<MeshRenderer>();
            rings.rings[i].AddComponent<RingsControl>();
            rings.rings[i].SetActive(i == 0);
        }
        SceneKit.Fill(rings);
        // The traffic car place is near junction 4 (400, 0): 20 units west and 4 units south of
        // it, facing -x (yaw 270).
        SceneKit.At(SceneKit.Make("TrafficCarPosition", null, "TrafficCarPosition"), 380f, 0f, -4f, 270f);

        GameObject park = SceneKit.At(SceneKit.Make("CarPark"), 300f, 0f, 40f);
        string[] results = { "Complete", "Fail", "OutOfTime" };
        for (int i = 0; i < results.Length; i++)
        {
            // One lot per name in results, at x = 300, 310 and 320; each is a trigger with
            // ParkingLotType.
            GameObject lot = Solid("ParkingLot_" + results[i], 300f + 10f * i, 40f, null, park);
            lot.GetComponent<Collider>().isTrigger = true;
            lot.AddComponent<ParkingLotType>();
        }

        for (int i = 0; i < 2; i++)
        {
            // Two pedestrians at x = 60 and 70, 10 units south of road 0→1; the first is male.
            GameObject walker = Solid("Pedestrian" + i, 60f + 10f * i, -10f);
            walker.AddComponent<Animator>();
            walker.AddComponent<PDController>();
            walker.AddComponent<PedestrianCollision>().isMale = i == 0;
            SceneKit.Make("Ragdoll" + i, walker, null, false).transform.localPosition = Vector3.zero;
        }
        GameObject worker = Solid("Worker0", 250f, -10f);
        worker.AddComponent<Animator>();
        worker.AddComponent<workersController>();
        // The bus stands 2 units south of road 0→1 at x = 240 and is the only world object given a
        // Rigidbody.
        Solid("Bus", 240f, -2f, "CityBus").AddComponent<Rigidbody>();
        // Water is a trigger 30 units west of road 3→0; the wall sits 14 units south of road 0→1.
        Solid("Water", -30f, 100f, "Brironor").GetComponent<Collider>().isTrigger = true;
        Solid("Wall", 100f, -14f, "Env");
        SceneKit.Make("PositionMarker").AddComponent<PositionController>();
    }
}
