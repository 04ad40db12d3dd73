/*
 * Drives the game end to end as a player would, entering a level through the Career or Mission
 * helpers and then sending typed lines to Do. The checks read game state, HUD labels, saved stats
 * and scene objects. The static properties look up live singletons on every access, so they follow
 * the current vehicle, passenger and XP across scene loads and respawns. MoveTo and Ride build the
 * line sequences that park the car beside a numbered pickup or drop point and fire its trigger.
 * Their waits are long enough for the passenger to get in or out, and Ride reads the chosen
 * position index instead of assuming point 0.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameManager.GameState;

/// <summary>
/// What a player does in the game, each from the start through the menu and the game with typed lines, then
/// the rules they rest on. Spawn points and passengers are picked at random, so every check
/// holds for any pick.
/// </summary>
public class GameplayTests : Play
{
    /// <summary>
    /// XP on the shared profile; the payout checks compare it after a ride or mission ends.
    /// </summary>
    static int XP
    {
        get { return PlayerData.Instance.playerStats.currentXP; }
    }

    /// <summary>
    /// Looked up again on each access, so a reload or respawn never leaves a test holding a stale
    /// car.
    /// </summary>
    static GameObject Car
    {
        get { return SceneManagerScript.Instance.currentVehicle; }
    }

    /// <summary>
    /// Source of the steer, brake and indicator inputs that the control checks read back.
    /// </summary>
    static RCC_CarControllerV3 Controller
    {
        get { return Car.GetComponent<RCC_CarControllerV3>(); }
    }

    /// <summary>
    /// Null when no passenger is spawned, which the free ride check relies on.
    /// </summary>
    static PersonController Passenger
    {
        get { return SceneManagerScript.Instance.CurrentPassenger; }
    }

    /// <summary>
    /// Sprite name of the passenger reaction image; the checks below expect names such as "Angry",
    /// "Smiling" and "Confused".
    /// </summary>
    static string Face
    {
        get { return SceneManagerScript.Instance.hud.PassengerReaction.sprite.name; }
    }

    static Vector3[] Markers()
    {
        // Collects the world positions of every arrow instance under Route. The list is non-empty
        // while a passenger rides and empty again after the drop.
        return Player.Find("Route").GetComponentsInChildren<Transform>()
            .Where(t => t.name == "Map_Arrow(Clone)").Select(t => t.position).ToArray();
    }

    /// <summary>The typed line that stops the car on the road beside a pickup or drop point.</summary>
    static string MoveTo(string point)
    {
        // Only x and z of the result are used; the move line always passes 0 for y.
        Transform t = Player.Find(point).transform;
        // Four units along the point's forward axis puts the car on the road beside the point
        // instead of on top of it.
        Vector3 spot = t.position + t.forward * 4f;
        // Invariant culture keeps a dot as the decimal separator on any machine, and "0.##" drops
        // trailing zeros; for example, x 12.5 and z -3 give "move Car(Clone) 12.5 0 -3".
        return string.Format(CultureInfo.InvariantCulture, "move Car(Clone) {0:0.##} 0 {1:0.##}", spot.x, spot.z);
    }

    void Career()
    {
        // The five-second wait covers the scene load, so callers can assert GAMEPLAY straight
        // away.
        Do("tap MainMenu onClickCareerButton", "tap Garage Play", "wait 5");
    }

    void Mission(int index)
    {
        // The index is passed as the argument of OnClickMission, so it selects the mission by its
        // zero-based position.
        Do("tap MainMenu onClickMissionsButton", "tap Missions OnClickMission " + index, "tap Garage Play", "wait 5");
    }

    /// <summary>Picks up the waiting passenger and drops them where they ask to go.</summary>
    void Ride()
    {
        // The handler's position index is the shared suffix of both the pickup and the drop point,
        // so one number names the whole ride.
        string n = SceneManagerScript.Instance.GetComponent<PassengerHandler>().PositionIndex.ToString();
        // Ten seconds covers the passenger walking in and sitting down, which the career ride
        // check shows taking more than one second and at most ten. Six seconds covers the drop and
        // the payout.
        Do(MoveTo("PickupPoint" + n), "trigger CarBody PickupPoint" + n, "wait 10",
            MoveTo("DropPoint" + n), "trigger CarBody DropPoint" + n, "wait 6");
    }

    [Fact]
    public void CareerRideTakesThePassengerWhereTheyAskAndPays()
    {
        // 950 XP plus this ride's 100 gives 1050, which is above the 1000 threshold, so one ride
        // upgrades the licence from Beginner to Pro and shows its popup.
        PlayerData.Instance.playerStats.currentXP = 950;
        Career();
        Assert.Equal(GAMEPLAY, State);
        Assert.Equal(Player.Find("CareerLevel0").transform.position, Car.transform.position);
        Assert.Equal(Player.Find("PickupPoint0").transform.position, Passenger.transform.position);
        Assert.Equal(PersonController.PersonState.Waiting, Passenger.state);
        // Touching the waiting passenger's own collider makes them hail the car through the
        // StopCar animator flag.
        Do("trigger CarBody " + Passenger.name);
        Assert.True(Passenger.GetComponent<Animator>().GetBool("StopCar"));

        // Arriving at the pickup point clears the hail and makes the car's body kinematic, so it
        // cannot move while the passenger walks over.
        Do(MoveTo("PickupPoint0"), "trigger CarBody PickupPoint0", "wait 1");
        Assert.False(Passenger.GetComponent<Animator>().GetBool("StopCar"));
        Assert.True(Car.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(PersonController.PersonState.WalkingTowardCar, Passenger.state);
        // Nine more seconds later the passenger is parented to the seat, the car is free again,
        // and the guide switches from the pickup point to the drop point.
        Do("wait 9");
        Assert.Equal(PersonController.PersonState.SittingInCar, Passenger.state);
        Assert.Equal("PassengerSittingPosition", Passenger.transform.parent.name);
        Assert.False(Car.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Shown("DropPoint0"));
        Assert.False(Shown("PickupPoint0"));
        Assert.NotEmpty(Markers());

        // The drop trigger fires twice, and the cash of 200 and the served count of 1 show that
        // the second firing pays nothing more.
        Do(MoveTo("DropPoint0"), "trigger CarBody DropPoint0", "trigger CarBody DropPoint0", "wait 1");
        Assert.Equal(TaxiDataTypes.LicenseTypes.Pro, PlayerData.Instance.currentLicense);
        Assert.True(Shown("licenseUpgradedPopup"));
        // "show" returns a text dump of the screen; the header line separates its fields with two
        // spaces.
        string screen = Do("wait 2", "show");
        // XP 1050 is the 950 set at the start plus the ride's 100.
        Assert.Contains("state CareerModeRideComplete  cash 200  xp 1050", screen);
        Assert.Contains("RideCash: $200", screen);
        Assert.Contains("RideXP: 100", screen);
        Assert.Contains("RidePenalty: 0", screen);
        Assert.Contains("PassengersLabel: 1", screen);
        Assert.Contains("CashLabel: 200", screen);
        Assert.Equal(1, PlayerData.Instance.playerStats.customersServed);
        // The served count is also written to PlayerPrefs under its own key, not only kept in
        // memory.
        Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("playerCustomersServed"));
        Assert.Empty(Markers());

        // Closing the ride popup moves the career on to level 1, which places the car at
        // CareerLevel1 and the next passenger at PickupPoint1.
        Do("tap HUD CloseRideCompletePopup", "wait 2");
        Assert.Equal(GAMEPLAY, State);
        Assert.False(Shown("RideComplete"));
        Assert.Equal(1, UserPrefs.careerModeLevelNumber);
        Assert.Equal(Player.Find("PickupPoint1").transform.position, Passenger.transform.position);
        Assert.Equal(Player.Find("CareerLevel1").transform.position, Car.transform.position);
    }

    [Fact]
    public void MissionShowsItsObjectiveAndTimerAndCompletionPaysAndIsSaved()
    {
        // A mission 0 passenger is already seated at the start, so only the drop is needed to
        // finish.
        Mission(0);
        Assert.Contains("MissionObjectiveText: Drop the passenger before the time runs out", Do("show"));
        Assert.Equal("PassengerSittingPosition", Passenger.transform.parent.name);
        // The range allows for the seconds used by the load wait; the failure check below passes
        // the limit with "wait 181".
        Assert.InRange(int.Parse(Label("TimerLabel")), 170, 179);

        Do(MoveTo("DropPoint0"), "trigger CarBody DropPoint0", "wait 4");
        // Completion pays 500 cash and 250 XP. The saved key's number is one above the mission
        // index, so mission 0 is stored as missionIsComplete1.
        Assert.Equal(LEVELCOMPLETE, State);
        Assert.Equal(500, Cash);
        Assert.Equal(250, XP);
        Assert.True(PreviewLabs.PlayerPrefs.GetBool("missionIsComplete1"));
    }

    [Fact]
    public void FreeRideStartsAtARandomSpawnWithNoGuideArrowOrPassenger()
    {
        // Exactly the unlock price lets the popup's unlock succeed, so the second Free Ride tap
        // goes straight to the garage.
        PlayerData.Instance.playerStats.currentCash = PlayerData.freeModeUnlockPrice;
        Do("tap MainMenu onClickFreeRideButton", "tap UnlockModes onClickUnlockMode",
            "tap MainMenu onClickFreeRideButton", "tap Garage Play", "wait 5");
        Assert.Equal(GAMEPLAY, State);
        // Any of the three free spawn points is accepted; the car must stand exactly on the one
        // chosen.
        Assert.Contains(UserPrefs.RespawnPoint.name, new[] { "FreeSpawn0", "FreeSpawn1", "FreeSpawn2" });
        Assert.Equal(UserPrefs.RespawnPoint.transform.position, Car.transform.position);
        Assert.False(Car.GetComponent<VehicleHandler>().Arrow.activeSelf);
        Assert.Null(Passenger);
        Do("tap HUD onClickPauseButton");
        // Free ride hides the restart button in the pause menu.
        Assert.False(Shown("restartButton"));
    }

    [Fact]
    public void HudPedalsGearEngineRespawnAndFastForwardDriveTheCar()
    {
        Career();
        // Movement is measured along x only, so the career start is expected to face +x.
        float start = Car.transform.position.x;
        Do("tap HUD onClickAccelerateButton", "wait 2");
        Assert.InRange(int.Parse(Label("speedLabel")), 30, 50);
        Assert.True(Car.transform.position.x > start + 5f);

        // Braking for two seconds brings the speed label back to 0, which gives a known stop
        // before reverse is tested.
        Do("tap HUD onReleaseAccelerateButton", "tap HUD onClickBreakButton", "wait 2");
        Assert.Equal("0", Label("speedLabel"));
        float stopped = Car.transform.position.x;
        // The gear button switches to reverse, so the same accelerate tap now moves the car toward
        // smaller x.
        Do("tap HUD onReleaseBreakButton", "tap HUD onClickGear", "tap HUD onClickAccelerateButton", "wait 1");
        Assert.True(Shown("btnGearReverse"));
        Assert.True(Car.transform.position.x < stopped);

        // The brake and a second gear tap return to forward before the engine is toggled. After
        // the engine tap, accelerating leaves the speed at 0 until the engine button is tapped
        // again.
        Do("tap HUD onReleaseAccelerateButton", "tap HUD onClickBreakButton", "wait 1", "tap HUD onReleaseBreakButton",
            "tap HUD onClickGear", "tap HUD onClickEngine", "tap HUD onClickAccelerateButton", "wait 2");
        Assert.True(Shown("btnengineOn"));
        Assert.Equal("0", Label("speedLabel"));
        Do("tap HUD onClickEngine", "wait 1");
        Assert.NotEqual("0", Label("speedLabel"));

        // Respawn picks a point whose name starts with CareerSpawn and places the car exactly on
        // it.
        Do("tap HUD onReleaseAccelerateButton", "tap HUD onClickBreakButton", "wait 1", "tap HUD OnClickRespawnButton");
        Assert.StartsWith("CareerSpawn", UserPrefs.RespawnPoint.name);
        Assert.Equal(UserPrefs.RespawnPoint.transform.position, Car.transform.position);
        Do("tap HUD onClickHorn");
        Assert.True(SoundManager.Instance.hornSource.isPlaying);
        // Releasing the horn stops its source. The forward button doubles the time scale and hides
        // itself.
        Do("tap HUD onReleaseHorn", "tap HUD OnClickForwardButton");
        Assert.False(SoundManager.Instance.hornSource.isPlaying);
        Assert.Equal(2f, Time.timeScale);
        Assert.False(Shown("ForwardButton"));
    }

    [Fact]
    public void RunningARedLightShowsTheViolationAndEndsARedSignalMission()
    {
        // Mission 3 is the red signal mission; the car is moved near the light before its trigger
        // fires. The violation both shows the banner and ends the mission as CRASHED.
        Mission(3);
        Do("move Car(Clone) 145 0 -2", "trigger CarBody RedLight");
        Assert.True(Shown("RedLightViolation"));
        Assert.Equal("1", Label("ViolationsLabel"));
        Assert.Equal(CRASHED, State);
        // The banner is gone within 5.5 seconds.
        Do("wait 5.5");
        Assert.False(Shown("RedLightViolation"));
    }

    [Fact]
    public void ACrashAngersThePassengerForAMomentAndCostsTheRide()
    {
        Career();
        // One wall hit counts a crash and makes the passenger angry. The face returns to smiling
        // within three seconds, but the ride still carries a penalty of 5.
        Do("collide CarBody Wall");
        Assert.Equal(1, SceneManagerScript.Instance.crashes);
        Assert.Equal("Angry", Face);
        Do("wait 3");
        Assert.Equal("Smiling", Face);
        Ride();
        Assert.Equal("5", Label("RidePenalty"));
    }

    [Fact]
    public void PauseFreezesMutesAndChangesTheControls()
    {
        Career();
        // The short wait lets the pause take effect. It stops time, turns sound off and hides the
        // HUD.
        Do("key escape", "wait 0.1");
        Assert.Equal(PAUSED, State);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(UserPrefs.isSound);
        Assert.False(Shown("HUD"));
        // A control choice made in the pause menu is stored at once and switches the HUD from
        // steering to touch controls on resume.
        Do("tap PauseMenu(Clone) ChangeControlToTouch");
        Assert.Equal((int)Constants.ACCELEROMETER_STATE.TOUCH, UserPrefs.accelerometerFactor);

        Do("tap PauseMenu(Clone) onClickResume", "wait 0.1");
        Assert.Equal(GAMEPLAY, State);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(UserPrefs.isSound);
        Assert.True(Shown("TouchControls"));
        Assert.False(Shown("SteerControls"));
    }

    [Theory]
    [InlineData("onClickRestart", "Gameplay", GAMEPLAY)]
    [InlineData("onClickExit", "Plugins", MAINMENU)]
    public void PauseMenuRestartsOrLeavesTheGame(string button, string scene, GameManager.GameState state)
    {
        Career();
        // Restart reloads the gameplay scene and exit loads the menu scene. Both put the time
        // scale back to 1 even though pause had set it to 0.
        Do("tap HUD onClickPauseButton", "tap PauseMenu(Clone) " + button, "wait 4");
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(state, State);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("Complete", LEVELCOMPLETE)]
    [InlineData("Fail", CRASHED)]
    [InlineData("OutOfTime", LEVELOUTOFTIME)]
    public void ParkingTriggersEndTheLevelAndTheFirstOutcomeWins(string result, GameManager.GameState state)
    {
        Career();
        // The named outcome fires first and ParkingLot_Complete second; the state keeps the first
        // outcome, so a later Complete overrides neither Fail nor OutOfTime.
        Do("trigger CarBody ParkingLot_" + result, "trigger CarBody ParkingLot_Complete", "wait 2");
        Assert.Equal(state, State);
        Assert.False(Shown("HUD"));
        // Only the out-of-time outcome spawns its popup.
        Assert.Equal(state == LEVELOUTOFTIME, Shown("OutOfTime(Clone)"));
    }

    [Fact]
    public void MiniMapRouteRunsFromTheCarToTheDestinationAndTheMarkerFollowsTheCar()
    {
        Career();
        Do(MoveTo("PickupPoint0"), "trigger CarBody PickupPoint0", "wait 10");
        Vector3[] route = Markers();
        Transform drop = Player.Find("DropPoint0").transform;
        // The first route marker sits on the car's ground position; only x and z are compared.
        Assert.Equal(new Vector2(Car.transform.position.x, Car.transform.position.z), new Vector2(route[0].x, route[0].z));
        // The route ends within 20 units of a point ten units along the drop point's forward axis,
        // with the vertical offset written here.
        Assert.True(Vector3.Distance(route[route.Length - 1], drop.position + drop.forward * 10f + Vector3.up * 977.4f) < 20f);

        // Moving the car moves the map marker to the same x and z.
        Do("move Car(Clone) 10 0 20");
        Vector3 marker = Player.Find("PlayerMarker").transform.position;
        Assert.Equal(new Vector3(10f, 977f, 20f), marker);

        Transform start = Player.Find("CareerLevel2").transform, end = Player.Find("DropPoint3").transform;
        // GetPath is called directly. Its path starts exactly at the start transform and ends
        // exactly ten units ahead of the end transform.
        Vector3[] path = SceneManagerScript.Instance.map.GetPath(start, end);
        Assert.Equal(start.position, path[0]);
        Assert.Equal(end.position + end.forward * 10f, path[path.Length - 1]);
    }

    [Fact]
    public void RingsAdvanceOnlyInOrderAndTheLastIsFlagged()
    {
        Career();
        // Rings are taken in order only: triggering Ring1 first does nothing, and Ring0 stays
        // shown with its green material.
        Do("trigger CarBody Ring1");
        Assert.True(Shown("Ring0"));
        Assert.StartsWith("greenRingMaterial", Get<MeshRenderer>("Ring0").material.name);
        Do("trigger CarBody Ring0");
        Assert.False(Shown("Ring0"));
        Assert.True(Shown("Ring1"));
        // Collecting a ring hides it and shows the next one. The all-collected flag stays false
        // while earlier rings remain.
        Assert.False(RingsManager.isAllRingsCollected);
        // The flag is already true once Ring3 becomes the current ring, before Ring3 itself is
        // triggered.
        Do("trigger CarBody Ring1", "trigger CarBody Ring2");
        Assert.True(Shown("Ring3"));
        Assert.True(RingsManager.isAllRingsCollected);
        Do("trigger CarBody Ring3");
        Assert.False(Shown("Ring3"));
        Do("trigger CarBody Ring3");
    }

    [Fact]
    public void WorldReactsToTheCar()
    {
        Career();
        // A hit pedestrian is hidden and replaced by a ragdoll that is detached from any parent.
        Do("collide CarBody Pedestrian0");
        Assert.False(Shown("Pedestrian0"));
        Assert.True(Shown("Ragdoll0"));
        Assert.Null(Player.Find("Ragdoll0").transform.parent);

        // A worker hit by the bus plays the hit animation and is removed from the scene within 4.5
        // seconds.
        Do("collide Bus Worker0");
        Assert.True(Get<Animator>("Worker0").GetBool("isHit"));
        Do("wait 4.5");
        Assert.DoesNotContain(EngineHost.SceneObjects, go => go.name == "Worker0");

        // Driving into water respawns the car within two seconds.
        Do("move Car(Clone) -26 0 100", "trigger CarBody Water", "wait 2");
        Assert.Equal(UserPrefs.RespawnPoint.transform.position, Car.transform.position);

        // A wall trigger starts the respawn button's pulse tween. Within 3.5 seconds the tween
        // stops and the scale is set back to one.
        Do("trigger CarBody Wall");
        Assert.True(Get<TweenScale>("RespawnButton").enabled);
        Do("wait 3.5");
        Assert.False(Get<TweenScale>("RespawnButton").enabled);
        Assert.Equal(Vector3.one, Player.Find("RespawnButton").transform.localScale);

        // Pausing mutes the engine sound, which is audible while driving.
        Assert.False(Get<AudioSource>("EngineSound").mute);
        Do("tap HUD onClickPauseButton", "wait 0.1");
        Assert.True(Get<AudioSource>("EngineSound").mute);
    }

    [Fact]
    public void DrivingAKilometreCountsTheDistanceAndWearsTheCar()
    {
        Career();
        // Thirty seconds at full throttle counts one kilometre and brings vehicle 0's health to
        // 0.991, compared to three decimals.
        Do("tap HUD onClickAccelerateButton", "wait 30");
        Assert.Equal(1, PlayerData.Instance.playerStats.distanceTravel);
        Assert.Equal(0.991f, VehicleManager.Instance.vehiclesDataArray[0].health, 3);
        // Garage shows Repair once the car is worn, so the wear persists back to the menu.
        Do("tap HUD onClickPauseButton", "tap PauseMenu(Clone) onClickExit", "wait 3", "tap MainMenu onClickGarageButton");
        Assert.True(Shown("Repair"));
    }

    [Theory]
    [InlineData("career", 1, 200, 100)]
    [InlineData("career", 3, 220, 110)]
    [InlineData("mission", 3, 825, 412)]
    public void PayGrowsFivePercentForEachCarAboveTheFirst(string mode, int car, int cash, int xp)
    {
        // The chosen car is unlocked directly, and NextVehicle is tapped car - 1 times from car 1
        // to select it.
        VehicleManager.Instance.vehiclesDataArray[car - 1].isLocked = false;
        Do(mode == "career" ? "tap MainMenu onClickCareerButton" : "tap MainMenu onClickMissionsButton");
        if (mode == "mission")
        {
            Do("tap Missions OnClickMission 0");
        }
        for (int i = 1; i < car; i++)
        {
            Do("tap Garage NextVehicle");
        }
        Do("tap Garage Play", "wait 5");
        if (mode == "career")
        {
            Ride();
        }
        else
        {
            Do(MoveTo("DropPoint0"), "trigger CarBody DropPoint0", "wait 4");
        }
        // Career rows trace the rule: the first car pays 200 cash and 100 XP, and car 3 is two
        // cars above the first, so 200 × 1.10 = 220 and 100 × 1.10 = 110.
        Assert.Equal(cash, Cash);
        Assert.Equal(xp, XP);
    }

    [Theory]
    [InlineData(0, "wait 181")]
    [InlineData(2, "collide CarBody Wall|collide CarBody Wall")]
    [InlineData(4, "tap HUD onClickAccelerateButton|wait 5")]
    public void MissionFailsWhenItsLimitIsReached(int mission, string lines)
    {
        Mission(mission);
        // Each case holds several lines joined by '|', which are split and run in order: the time
        // limit for mission 0, two crashes for mission 2, and five seconds of throttle for mission
        // 4.
        Do(lines.Split('|'));
        Assert.Equal(CRASHED, State);
        Assert.False(MissionManager.Instance.Missions[mission].isComplete);
        // A failed mission pays nothing and is not marked complete.
        Assert.Equal(0, Cash);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(3, 3)]
    [InlineData(4, 3)]
    [InlineData(5, 5)]
    public void MissionCompletesWhenEveryPassengerIsServedWithinItsLimit(int mission, int passengers)
    {
        Mission(mission);
        Assert.Equal(Player.Find("MissionSpawn" + mission).transform.position, Car.transform.position);
        for (int i = 0; i < passengers; i++)
        {
            // Each ride must start while the mission is still in play; only the last delivery
            // should end it.
            Assert.Equal(GAMEPLAY, State);
            Ride();
        }
        Assert.Equal(LEVELCOMPLETE, State);
        // Completion pays 500 once, however many passengers were served.
        Assert.Equal(passengers.ToString(), Label("PassengersLabel"));
        Assert.Equal(500, Cash);
    }

    [Fact]
    public void CashSpreeCountsEachDeliveryTowardsItsTargetAndPaysOnceOnReachingIt()
    {
        // The target is lowered to 300, so two rides bring the running label to 200 without ending
        // the mission, and the third reaches it.
        MissionManager.Instance.Missions[1].cashTarget = 300;
        Mission(1);
        Ride();
        Ride();
        Assert.Equal("200", Label("CashLabel"));
        // Delivery cash counts toward the target only; the player's cash stays 0 until the mission
        // pays its 500.
        Assert.Equal(0, Cash);
        Assert.Equal(GAMEPLAY, State);
        Ride();
        Assert.Equal(LEVELCOMPLETE, State);
        Assert.Equal(500, Cash);
    }

    [Fact]
    public void CrashMissionCountsDownItsAllowanceWithTheFace()
    {
        // Mission 2 allows one crash: the first shows a confused face and play continues, and the
        // second shows anger and ends the mission.
        Mission(2);
        Do("collide CarBody Wall");
        Assert.Equal("1", Label("CrashesLabel"));
        Assert.Equal("Confused", Face);
        Assert.Equal(GAMEPLAY, State);
        Do("collide CarBody Wall");
        Assert.Equal("Angry", Face);
        Assert.Equal(CRASHED, State);
    }

    [Theory]
    [InlineData(0, "Junction (1)")]
    [InlineData(1, "Junction (2)")]
    [InlineData(2, "Junction (3)")]
    [InlineData(3, "")]
    public void RouteTurnsAtTheJunctionsBetweenTheRoads(int level, string junction)
    {
        // The level is set before Career so the matching pickup, drop and junction are used. Level
        // 3 has no junction, so its route is one straight segment.
        UserPrefs.careerModeLevelNumber = level;
        Career();
        string n = level.ToString();
        Do(MoveTo("PickupPoint" + n), "trigger CarBody PickupPoint" + n, "wait 10");
        Transform drop = Player.Find("DropPoint" + n).transform;
        // Corners run from the car through the junction, when there is one, to ten units ahead of
        // the drop point, the same end point the minimap check expects.
        Vector3[] corners = junction == ""
            ? new[] { Car.transform.position, drop.position + drop.forward * 10f }
            : new[] { Car.transform.position, Player.Find(junction).transform.position, drop.position + drop.forward * 10f };
        Assert.NotEmpty(Markers());
        foreach (Vector3 marker in Markers())
        {
            // A marker passes if it lies close enough to at least one consecutive corner pair;
            // OffSegment gives the measure.
            float off = Enumerable.Range(1, corners.Length - 1).Min(i => OffSegment(marker, corners[i - 1], corners[i]));
            Assert.True(off < 0.1f, marker + " is off the route");
        }
    }

    /// <summary>
    /// Sums the distances from p to both ends and subtracts the segment length, all in the x–z
    /// plane. The result is zero on the segment and grows off it.
    /// </summary>
    static float OffSegment(Vector3 p, Vector3 a, Vector3 b)
    {
        Vector2 q = new Vector2(p.x, p.z), u = new Vector2(a.x, a.z), v = new Vector2(b.x, b.z);
        // For a = (0,0) and b = (10,0): p = (5,0) gives 5 + 5 − 10 = 0, p = (5,1) gives about
        // 0.198, and p = (12,0) gives 4. Under the 0.1 limit a point at mid-segment may sit up to
        // about 0.71 to the side.
        return Vector2.Distance(q, u) + Vector2.Distance(q, v) - Vector2.Distance(u, v);
    }

    [Theory]
    [InlineData("ChangeControlToTouch", "tap HUD onClickLeftButon", -1f)]
    [InlineData("ChangeControlToTilt", "tilt -0.1", -0.5f)]
    [InlineData("ChangeControlToSteer", "wheel -135", -0.5f)]
    public void SteeringFollowsTheChosenControls(string controls, string input, float steer)
    {
        Career();
        // The controls are switched in the pause menu, and the input line is sent only after
        // resume. The short wait lets the controller read it.
        Do("tap HUD onClickPauseButton", "tap PauseMenu(Clone) " + controls, "tap PauseMenu(Clone) onClickResume", input, "wait 0.1");
        Assert.Equal(steer, Controller.steerInput, 3);
    }

    [Theory]
    [InlineData("OnClickManualTransmission", true, 1f)]
    [InlineData("OnClickAutomaticTransmission", false, 0f)]
    public void TransmissionDecidesTheGearBoxAndWhatTheBrakeDoes(string transmission, bool gearBox, float brake)
    {
        // Transmission is set in the menu before the game starts, with a 1.5-second wait for the
        // settings screen to close.
        Do("tap MainMenu onClickSettingsButton", "tap Settings " + transmission, "key escape", "wait 1.5");
        Career();
        Assert.Equal(gearBox, Shown("GearBox"));
        float start = Car.transform.position.x;
        Do("tap HUD onClickBreakButton", "wait 1");
        // With manual transmission the gearbox shows, the brake registers as 1 and the car holds
        // its x. With automatic the brake input stays 0 and the car moves.
        Assert.Equal(brake, Controller.brakeInput);
        Assert.Equal(gearBox, Car.transform.position.x == start);
    }

    [Theory]
    [InlineData("OnClickLeftIndicator", RCC_CarControllerV3.IndicatorsOn.Left, "btnleftIndiOn")]
    [InlineData("OnClickRightIndicator", RCC_CarControllerV3.IndicatorsOn.Right, "btnrightIndiOn")]
    [InlineData("OnClickHazardButton", RCC_CarControllerV3.IndicatorsOn.All, "btnHazardON")]
    [InlineData("OnClickLeftIndicator|tap HUD OnClickLeftIndicator", RCC_CarControllerV3.IndicatorsOn.Off, "btnleftIndiOff")]
    public void IndicatorButtonsLightTheCarAndTheirButton(string taps, RCC_CarControllerV3.IndicatorsOn lights, string button)
    {
        Career();
        // The last row taps the left indicator twice, which turns the lights off again and shows
        // the off button.
        Do(("tap HUD " + taps).Split('|'));
        Assert.Equal(lights, Controller.indicatorsOn);
        Assert.True(Shown(button));
    }

    [Theory]
    [InlineData("increaseHeight", "heightLbl", "2.25")]
    [InlineData("decreaseHeight", "heightLbl", "1.75")]
    [InlineData("increaseDistance", "distanceLbl", "6.25")]
    [InlineData("decreaseDistance", "distanceLbl", "5.75")]
    public void CameraButtonsMoveTheCameraByAQuarter(string button, string label, string value)
    {
        Career();
        Do("tap HUD " + button);
        // Each button changes its value by 0.25. The labels imply starting values of 2 for height
        // and 6 for distance.
        Assert.Equal(value, Label(label));
    }

    [Fact]
    public void CameraAngleButtonSwingsTheCameraRoundTheCar()
    {
        Career();
        Vector3 behind = Player.Find("MainCamera").transform.position - Car.transform.position;
        Do("tap HUD OnClickChangeCameraAngle", "wait 0.1");
        Vector3 swung = Player.Find("MainCamera").transform.position - Car.transform.position;
        // A dot product of 0.5 between the flattened before and after directions means the camera
        // swung 60 degrees around the car.
        Assert.Equal(0.5f, Vector3.Dot(new Vector3(behind.x, 0f, behind.z).normalized, new Vector3(swung.x, 0f, swung.z).normalized), 2);
    }

    [Theory]
    [InlineData("OnClickKMPH", "KMH")]
    [InlineData("OnClickMPH", "MPH")]
    public void SpeedLabelShowsTheChosenUnits(string button, string units)
    {
        // The unit is chosen in settings before the game and then shows in the speed unit label.
        Do("tap MainMenu onClickSettingsButton", "tap Settings " + button, "key escape", "wait 1.5");
        Career();
        Assert.Equal(units, Label("speedTypeLbl"));
    }

    [Fact]
    public void FirstGameShowsTheTutorialWhichStepsThroughAndCloses()
    {
        // A first game opens the tutorial and hides the bottom panel. Three Next taps step through
        // and close it.
        Career();
        Assert.True(Shown("TutorialStep1"));
        Assert.False(Shown("BottomPanel"));
        Do("tap HUD OnClickNextTutorial");
        Assert.True(Shown("TutorialStep2"));
        Do("tap HUD OnClickNextTutorial");
        Assert.True(Shown("TutorialClose"));
        Do("tap HUD OnClickNextTutorial");
        Assert.False(Shown("TutorialSteps"));
        Assert.True(Shown("BottomPanel"));
    }

    [Fact]
    public void TrafficLightIconShowsARedLightAheadAndFollowsItsLamp()
    {
        Career();
        // Stopping near the light at x 150 shows the signal icon with the red lamp lit.
        Do("move Car(Clone) 150 0 -2");
        Assert.True(Shown("SignalIcon"));
        Assert.True(Shown("RedOn") && !Shown("GreenOn"));

        // After ten seconds the icon stays up with only the green lamp lit.
        Do("wait 10");
        Assert.True(Shown("SignalIcon"));
        Assert.True(Shown("GreenOn") && !Shown("RedOn"));

        // Driving away to x 80 hides the icon, and coming back to x 150 does not show it again.
        Do("move Car(Clone) 80 0 -2");
        Assert.False(Shown("SignalIcon"));
        Do("move Car(Clone) 150 0 -2");
        Assert.False(Shown("SignalIcon"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TrafficLightsFollowTheTrafficSetting(bool traffic)
    {
        // With traffic off, the traffic light component is disabled and no signal icon appears at
        // the same spot.
        UserPrefs.isTraffic = traffic;
        Career();
        Assert.Equal(traffic, Get<TSTrafficLight>("TrafficLight0").enabled);
        Do("move Car(Clone) 150 0 -2");
        Assert.Equal(traffic, Shown("SignalIcon"));
    }

    [Theory]
    [InlineData(10, 1, 100)]
    [InlineData(40, 3, 100)]
    [InlineData(70, 2, 70)]
    [InlineData(120, 1, 40)]
    public void LevelStarsAndTimeBonusFollowTheTimeUsed(int seconds, int stars, int bonus)
    {
        PlayerData.Instance.playerStats.currentCash = 1000;
        Career();
        // The level is put out of time and 25 is bought before the timed wait. The 1000 cash set
        // above covers that purchase, which costs 150 in the out-of-time check below.
        Do("trigger CarBody ParkingLot_OutOfTime", "wait 2", "tap OutOfTime(Clone) btnFuel25Clicked",
            "wait " + seconds, "trigger CarBody ParkingLot_Complete", "wait 2");
        Assert.Equal(LEVELCOMPLETE, State);
        // Stars for level 0 and the time bonus both depend on the seconds waited before parking.
        Assert.Equal(stars, UserPrefs.starsAgainstLevel[0]);
        Assert.Equal(bonus, UserPrefs.timeBonus);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 3)]
    public void LevelCompleteUnlocksTheNextLevelOnlyFromTheFurthest(int unlocked, int after)
    {
        // The unlocked count rises only when it stands at 1. With 3 already unlocked, completing
        // the level leaves it at 3.
        UserPrefs.unlockLevelsArrays[0] = unlocked;
        Career();
        Do("trigger CarBody ParkingLot_Complete", "wait 2");
        Assert.Equal(after, UserPrefs.unlockLevelsArrays[0]);
    }

    [Theory]
    [InlineData("btnFuel25Clicked", 1000, GAMEPLAY, "Gameplay", 850)]
    [InlineData("btnFuel25Clicked", 150, LEVELOUTOFTIME, "Gameplay", 150)]
    [InlineData("btnRestartClicked", 0, GAMEPLAY, "Gameplay", 0)]
    [InlineData("btnHomeClicked", 0, VEHICLESELECTIONMENU, "Plugins", 0)]
    [InlineData("btnSkipClicked", 0, LEVELSKIP, "Gameplay", 0)]
    public void OutOfTimeSellsTimeOrRestartsGoesHomeOrSkips(string button, int cash, GameManager.GameState state, string scene, int left)
    {
        // Buying 25 costs 150 and needs more than that: with 1000 it leaves 850 and resumes play,
        // while with exactly 150 the purchase is refused and the popup stays.
        PlayerData.Instance.playerStats.currentCash = cash;
        Career();
        Do("trigger CarBody ParkingLot_OutOfTime", "wait 2", "tap OutOfTime(Clone) " + button, "wait 3");
        Assert.Equal(state, State);
        // Home leaves for the garage in the menu scene; restart and skip stay in the gameplay
        // scene.
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(left, Cash);
        Assert.Equal(state == LEVELOUTOFTIME, Shown("OutOfTime(Clone)"));
        // After buying time or restarting, the level can still be completed.
        if (state == GAMEPLAY)
        {
            Do("trigger CarBody ParkingLot_Complete", "wait 2");
            Assert.Equal(LEVELCOMPLETE, State);
        }
    }

    [Fact]
    public void OutOfTimeOnAnEpisodesLastLevelHidesTheOfferAndGivesTheHudBack()
    {
        // On an episode's last level, running out of time shows no offer, gives the HUD back and
        // turns sound on.
        UserPrefs.currentLevel = UserPrefs.LevelsPerEpisode;
        Career();
        Do("trigger CarBody ParkingLot_OutOfTime", "wait 2");
        Assert.Equal(LEVELOUTOFTIME, State);
        Assert.False(Shown("OutOfTime(Clone)"));
        Assert.True(Shown("HUD"));
        Assert.False(Shown("Background"));
        Assert.True(UserPrefs.isSound);
    }

    [Theory]
    [InlineData(500, 2, VEHICLESELECTIONMENU)]
    [InlineData(499, 1, LEVELSKIP)]
    public void SkippingALevelCostsFiveHundred(int cash, int level, GameManager.GameState state)
    {
        PlayerData.Instance.playerStats.currentCash = cash;
        Career();
        // Skipping costs 500 and 500 is enough: it advances the level and the unlocked count to 2.
        // With 499 the skip screen stays and both remain 1.
        Do("trigger CarBody ParkingLot_OutOfTime", "wait 2", "tap OutOfTime(Clone) btnSkipClicked", "tap SkipLevel(Clone) onClickSkip", "wait 3");
        Assert.Equal(state, State);
        Assert.Equal(level, UserPrefs.currentLevel);
        Assert.Equal(level, UserPrefs.unlockLevelsArrays[0]);
    }
}
