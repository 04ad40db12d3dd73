/*
 * Builds the menu scene in code. Singletons such as GameManager, PlayerData and VehicleManager go
 * on root objects, and a MenuHandler root gets the header, the menu screens, the garage camera,
 * the popups and the mission list as children. The data the menus read is filled in here as plain
 * numbers: nine cars with prices and stats, six missions, and placeholder sprites, textures and
 * materials told apart by name. CarCount and MissionCount are shared with GameplayScene, which
 * sizes its car list and mission places from them. SceneKit.Fill is called on each script after
 * that script's own fields are set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The menu scene ("Plugins"): what the editor's scene holds. The singletons and SubMenus (the
/// popups' backdrop) sit on root objects; the menus, header, loading screen, garage, the popups no
/// state opens and MissionManager sit under the MenuHandler object, which is kept across loads.
/// Each screen's handlers are on the screen's own object.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Also sizes GameplayScene's vehicle list, the garage's MenuVehicle array and VehicleManager's
    /// per-car arrays. carPrices needs at least this many entries, or the loop in Build throws.
    /// </summary>
    public const int CarCount = 9;
    /// <summary>
    /// Sizes MissionManager.Missions, reads of the objectives table in BuildMissions, and the
    /// mission spawn places in GameplayScene.
    /// </summary>
    public const int MissionCount = 6;

    /// <summary>
    /// Price by car index. Car 0 costs 0 and is the only car built unlocked.
    /// </summary>
    static readonly int[] carPrices = { 0, 2500, 5000, 8000, 12000, 15000, 20000, 30000, 50000 };

    public static void Build()
    {
        GameManager gameManager = Add<GameManager>("GameManager");
        gameManager.pauseMenuPrefab = PausePrefab();
        gameManager.outOfCoinsPrefab = Prefab("OutOfCoins", typeof(LevelOutOfCoins));
        gameManager.upgradeConfirmationPrefab = Prefab("Confirm", typeof(VehicleUpgradeConfirmationListener));
        gameManager.outOfTimePrefab = Prefab("OutOfTime", typeof(OutOfTimeEventListner));
        gameManager.skipLevelPrefab = Prefab("SkipLevel", typeof(SkipLevelMenuListenerNew));
        // The skip level prefab carries the "LevelSkip" tag as well as its listener.
        gameManager.skipLevelPrefab.tag = "LevelSkip";
        gameManager.newEpisodeUnlockedPrefab = Prefab("NewEpisode", typeof(NewEpisodeUnlocked));
        gameManager.purchaseNoticePrefab = Prefab("PurchaseNotice", typeof(PurchaseSuccessfullEventListner));

        Fill(Add<SoundManager>("SoundManager"));
        Fill(Add<SubMenusManager>("SubMenus"), "background");
        Add<GAManager>("GAManager");
        Add<MenuManager>("MenuManager");

        PlayerData player = Add<PlayerData>("PlayerData");
        // Five avatar sprites, the same count as the License screen's avatar buttons and the
        // "OnClickChangeAvatar 0-4" row in Player.Buttons.
        player.AvatarImages = Sprites("Avatar", 5);
        player.tiltSensitivity = 5;

        VehicleManager vehicleManager = Add<VehicleManager>("VehicleManager", null, "VehicleManager");
        vehicleManager.vehiclesDataArray = new VehicleData[CarCount];
        vehicleManager.WheelMaterials = new Material[CarCount];
        // Stats change linearly with the index. Car 0 has repair 300, engine 0.3, weight 0.8 and
        // torque 0.25; car 8 has 1100, 0.94, 0.4 and 0.89. Every car gets the same five body
        // colours.
        for (int i = 0; i < CarCount; i++)
        {
            vehicleManager.vehiclesDataArray[i] = new VehicleData
            {
                price = carPrices[i],
                repairPrice = 300 + 100 * i,
                isLocked = i > 0,
                engineStats = 0.3f + 0.08f * i,
                weightStats = 0.8f - 0.05f * i,
                torqueStats = 0.25f + 0.08f * i,
                vehicleBodyColors = new[] { Color.yellow, Color.white, Color.black, new Color(0.8f, 0f, 0f, 1f), new Color(0f, 0.3f, 0.8f, 1f) }
            };
            // Wheel materials are named Wheel1 to Wheel9, counting from one while the array counts
            // from zero.
            vehicleManager.WheelMaterials[i] = new Material { name = "Wheel" + (i + 1) };
        }
        vehicleManager.WheelTextures = Textures("Rim", VehicleManager.TotalRimsTexturesPerVehicle);

        GameObject root = Make("MenuHandler");
        root.AddComponent<Canvas>();
        MenuHandler menu = root.AddComponent<MenuHandler>();
        GameObject header = Make("Header", root);
        // Player.Shown hides everything under a CanvasGroup whose alpha is 0, so the header and
        // the menus panel print only while their alpha is above 0.
        menu.headerCanvasGroup = header.AddComponent<CanvasGroup>();
        menu.headerCoinsText = Add<Text>("HeaderCash", header);
        menu.headerXPText = Add<Text>("HeaderXP", header);
        menu.mainMenuBG = Make("MenuBG", root);
        menu.mainMenuBG.AddComponent<Animator>();
        menu.loadingScreen = Make("Loading", root, null, false);
        Fill(Add<SpinnerMenuHandler>("Spinner", menu.loadingScreen));
        menu.menusParentPanel = Make("Menus", root);
        menu.menusParentPanel.AddComponent<CanvasGroup>();
        GameObject menus = menu.menusParentPanel;

        // Every screen is made under the Menus panel through Screen<T>, so each gets its own
        // Animator. Player.Buttons is keyed by these object names.
        MainMenuEventListenerUGUI mainMenu = Screen<MainMenuEventListenerUGUI>("MainMenu", menus);
        mainMenu.unlockModesPopup = Make("UnlockModes", mainMenu.gameObject, null, false);
        Fill(mainMenu.unlockModesPopup.AddComponent<UnlockModesEventListner>());
        Fill(mainMenu);

        BuildGarage(Screen<VehicleMenuManager>("Garage", menus));
        Fill(Screen<LevelSettingsMenuEventListner>("Settings", menus));
        BuildLicense(Screen<LicenseMenuEventListener>("License", menus));
        Fill(Screen<StatsMenuEventListener>("Stats", menus));
        Fill(Screen<MissionMenuHandler>("Missions", menus), arrayLength: MissionCount);
        Fill(Screen<FreeCashPanelHandler>("FreeCash", menus));
        Fill(Screen<InAppPanelHandler>("Store", menus), "specialOffersPanel freeCashPanel", 5);
        Fill(Screen<DailyRewardsEventListener>("DailyRewards", menus));

        // The episode menu and the carousel use the same script and are told apart by their tags.
        Fill(Add<CarouselEventListenerNew>("EpisodeMenu", menus, "EpisodeMenu"), arrayLength: 3);
        Fill(Add<CarouselEventListenerNew>("Carousel", menus, "CarouselMenu"), arrayLength: 3);
        Add<Canvas>("LevelSelection", menus).gameObject.AddComponent<LevelSelectionMenuManager>();

        menu.garage = Add<Garage>("GarageCamera", root);
        menu.garage.garageCam = Add<Camera>("Camera", menu.garage.gameObject);
        menu.garage.garageCam.gameObject.SetActive(false);
        Fill(menu, "dailyRewardAlert timedRewardAlert whiteScreen");

        BuildPopups(Make("Popups", root));
        BuildMissions(Add<MissionManager>("MissionManager", root));
    }

    /// <summary>A menu panel: its object with an Animator for the slides and the screen's script.</summary>
    static T Screen<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        GameObject go = Make(name, parent);
        Animator animator = go.AddComponent<Animator>();
        T screen = go.AddComponent<T>();
        // GetField finds only a public field named "anim". A script without one keeps the Animator
        // on its object but not assigned to it, and no error is raised.
        typeof(T).GetField("anim")?.SetValue(screen, animator);
        return screen;
    }

    static void BuildGarage(VehicleMenuManager garage)
    {
        GameObject panel = garage.gameObject;
        // The upgrade listener shares the Garage object with VehicleMenuManager, so Player.Tap
        // searches both scripts for a garage button's method.
        panel.AddComponent<VehicleUpgradeMenuListener>();
        garage.platform = Make("Platform", panel);
        garage.vehicles = new MenuVehicle[CarCount];
        for (int i = 0; i < CarCount; i++)
        {
            // Cars are named Car1 to Car9 on the platform. Each has a NumberPlate TextMesh, one
            // body material and four tyres named Tyre0 to Tyre3.
            GarageVehicleScript car = Add<GarageVehicleScript>("Car" + (i + 1), garage.platform);
            car.regNumberText = Add<TextMesh>("NumberPlate", car.gameObject);
            car.bodyColor = new[] { new Material { name = "Body" } };
            car.tires = Many<MeshRenderer>("Tyre", car.gameObject, 4);
            foreach (MeshRenderer tyre in car.tires)
            {
                tyre.material = new Material { name = "Tyre" };
            }
            garage.vehicles[i] = new MenuVehicle { vehicle = car.gameObject };
        }
        Add<PositionController>("CarPosition", garage.platform);

        garage.regNumberInputField = Add<InputField>("PlateField", panel);
        garage.paintPanel = Make("Paint", panel);
        garage.coloursImage = Swatches("Colour", garage.paintPanel, VehicleManager.TotalColorsPerVehicle);
        // Each price label is its swatch's child 0, the hidden Lock text that Swatches adds.
        // Anything added to a swatch ahead of it would be picked up instead.
        garage.colourPrice = Array.ConvertAll(garage.coloursImage, image => image.transform.GetChild(0).GetComponent<Text>());
        garage.wheelPanel = Make("Rims", panel, null, false);
        // The rim swatches also get Lock texts, but no price array is taken from them.
        garage.wheelsImage = Swatches("Rim", garage.wheelPanel, VehicleManager.TotalRimsTexturesPerVehicle);
        garage.sprtWheelsOn = Sprites("RimOn", VehicleManager.TotalRimsTexturesPerVehicle);
        garage.sprtWheelsOff = Sprites("RimOff", VehicleManager.TotalRimsTexturesPerVehicle);
        garage.lockedPanel = Make("LockedPanel", panel, null, false);
        garage.priceLabel = Add<Text>("Price", garage.lockedPanel);
        garage.unlockOnLicensePanel = Make("LicenseNeeded", panel, null, false);
        garage.healthPanel = Make("Repair", panel, null, false);
        garage.healthBar = Add<Slider>("Health", garage.healthPanel);
        garage.repairCostText = Add<Text>("RepairCost", garage.healthPanel);
        Fill(garage, "lowHealthPopup lockedButton ColourUpGradePopup RimUpGradePopup", VehicleManager.TotalColorsPerVehicle);
    }

    static void BuildLicense(LicenseMenuEventListener license)
    {
        GameObject panel = license.gameObject;
        GameObject card = Make("Card", panel);
        // Many names children by index: Photo0 to Photo8, then three each of names, license types
        // and name fields.
        license.playerImage = Many<Image>("Photo", card, 9);
        license.playerName = Many<Text>("Name", card, 3);
        license.licenseType = Many<Text>("LicenseType", card, 3);
        license.nameInputField = Many<InputField>("NameField", card, 3);
        // Five avatar buttons, matching PlayerData's five avatar sprites; each also gets an Image.
        license.AvatarButtons = Many<Button>("Avatar", panel, 5);
        foreach (Button button in license.AvatarButtons)
        {
            button.gameObject.AddComponent<Image>();
        }
        GameObject selfie = Make("Selfie", panel);
        selfie.AddComponent<MeshRenderer>().material = new Material { name = "Selfie" };
        license.TP = selfie.AddComponent<PictureCapture>();
        Fill(license, "upgradeToProPopup upgardeToMasterPopup TakePhoto", 3);
    }

    /// <summary>The popups no state opens, shown for the player to tap; the share dialog finds the SocialManager by tag.</summary>
    static void BuildPopups(GameObject popups)
    {
        // The stars array iterated below comes from this Fill call, and each star gets a UISprite.
        RateUsLocalize rateUs = Fill(Add<RateUsLocalize>("RateUs", popups), arrayLength: 5);
        foreach (UIButton star in rateUs.stars)
        {
            star.gameObject.AddComponent<UISprite>();
        }
        Fill(Add<UnlockLevelMenuLocalize>("UnlockLevel", popups));
        Fill(Add<UnlockAllEventListner>("UnlockAll", popups));
        Add<NewVehicleUnlockedListner>("NewCarNotice", popups);
        Fill(Add<Prime31.TweetDialogEventListner>("ShareDialog", popups));
        Add<Prime31.SocialManager>("SocialManager", popups, "SocialManager");
    }

    static void BuildMissions(MissionManager manager)
    {
        string[] objectives =
        {
            "Drop the passenger before the time runs out",
            "Earn $1500 in fares",
            "Serve 3 passengers with at most 2 crashes",
            "Serve 3 passengers running at most 1 red light",
            "Serve 3 passengers without going over 60",
            "Serve 5 passengers"
        };
        manager.Missions = new MissionData[MissionCount];
        for (int i = 0; i < MissionCount; i++)
        {
            MissionData mission = Add<MissionData>("Mission" + (i + 1), manager.gameObject);
            mission.missionNumber = i + 1;
            mission.missionObjective = objectives[i];
            // Mission i takes enum value i, so the objectives table lines up with the enum by
            // position.
            mission.currentMissionType = (MissionManager.missionType)i;
            mission.isTimed = i == 0;
            // All six missions share the same 180-second limit, $1500 cash target, 2 crashes, 1
            // signal and speed limit of 60. Only the first mission is timed.
            mission.totalTimeAllowed = 180f;
            // Passenger counts: the first mission needs 1, the sixth needs 5 and the rest need 3,
            // matching their objective texts.
            mission.NumberOfPassengers = i == 0 ? 1 : i == 5 ? 5 : 3;
            mission.cashTarget = 1500;
            mission.crashesAllowed = 2;
            mission.signalCount = 1;
            mission.speedLimit = 60;
            manager.Missions[i] = mission;
        }
    }

    static GameObject PausePrefab()
    {
        GameObject pause = Prefab("PauseMenu");
        PauseMenuEventListner listener = pause.AddComponent<PauseMenuEventListner>();
        // The three control buttons each get an Image before the listener is filled.
        listener.touchControl = Add<Button>("Touch", pause).gameObject;
        listener.steerControl = Add<Button>("Steer", pause).gameObject;
        listener.tiltControl = Add<Button>("Tilt", pause).gameObject;
        foreach (GameObject control in new[] { listener.touchControl, listener.steerControl, listener.tiltControl })
        {
            control.AddComponent<Image>();
        }
        Fill(listener, sceneRefs: false);
        return pause;
    }

    /// <summary>Swatch images, each with a hidden price label as child 0 (the locked marker).</summary>
    static Image[] Swatches(string name, GameObject parent, int count)
    {
        Image[] images = Many<Image>(name, parent, count);
        foreach (Image image in images)
        {
            Add<Text>("Lock", image.gameObject).gameObject.SetActive(false);
        }
        return images;
    }

    /// <summary>
    /// Adds count children named name plus an index starting at 0, each with one T. A count of 0
    /// gives an empty array.
    /// </summary>
    static T[] Many<T>(string name, GameObject parent, int count) where T : Component
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Add<T>(name + i, parent);
        }
        return items;
    }

    /// <summary>
    /// Each sprite wraps its own 1×1 texture and is named name plus index, for example Avatar0 to
    /// Avatar4.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0f, 0f));
            sprites[i].name = name + i;
        }
        return sprites;
    }

    static Texture[] Textures(string name, int count)
    {
        Texture[] textures = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            // Same naming scheme for bare textures, for example Rim0 upward.
            textures[i] = new Texture2D(1, 1) { name = name + i };
        }
        return textures;
    }
}
