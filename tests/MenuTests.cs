/*
 * Plays through the menu scene with typed lines, checking the game state, Animator slide flags,
 * labels and the PlayerPrefs.txt save file. Profile and Car read the live singletons, and Car
 * takes a one-based car number. Restart clears statics and starts the player again, so any value
 * read after it must have come from what was saved. Cash checks trace each purchase from the
 * amount added directly to the profile.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameManager.GameState;
using static TaxiDataTypes.LicenseTypes;

/// <summary>What a player does in the menus, played through the menu scene with typed lines, and the rules it rests on.</summary>
public class MenuTests : Play
{
    static PlayerData Profile
    {
        get { return PlayerData.Instance; }
    }

    /// <summary>
    /// Car numbers start at 1, so Car(1) is element 0.
    /// </summary>
    static VehicleData Car(int number)
    {
        return VehicleManager.Instance.vehiclesDataArray[number - 1];
    }

    string Saved()
    {
        // The save file holds tab-separated key, type and value entries, which the substring
        // checks below match.
        return File.ReadAllText(Path.Combine(saveFolder, "PlayerPrefs.txt"));
    }

    static void Restart()
    {
        // Statics are cleared before starting again, so nothing in memory carries over and only
        // saved values remain.
        ResetStatics();
        Player.Start();
    }

    [Fact]
    public void LaunchShowsTheProfileAndASecondStartShowsWhatTheFirstSaved()
    {
        Assert.Equal(MAINMENU, State);
        // A fresh profile shows no cash and no XP.
        Assert.Equal("$0", Label("HeaderCash"));
        Assert.Equal("0", Label("HeaderXP"));

        // One social reward, a name, a sound toggle and a plate are all changed through the menus
        // so their persistence can be checked after the restart.
        Do("tap MainMenu onClickFreeCashButton", "tap FreeCash twitterReward", "key escape",
            "tap MainMenu onClickLicenseButton", "type NameField0 Alice", "key escape",
            "tap MainMenu onClickSettingsButton", "tap Settings ToggleSound", "key escape",
            "tap MainMenu onClickGarageButton", "type PlateField CAB7", "key escape");
        Assert.Equal("$1000", Label("HeaderCash"));
        // The mission flag is written and flushed directly, and key 2 maps to Missions[1], one
        // above its index.
        PreviewLabs.PlayerPrefs.SetBool("missionIsComplete2", true);
        PreviewLabs.PlayerPrefs.Flush();

        Restart();

        Assert.Equal(MAINMENU, State);
        Assert.Equal(1000, Cash);
        Assert.Equal("Alice", Profile.name);
        Assert.True(Profile.isTwitterRewarded);
        Assert.False(UserPrefs.isSound);
        Assert.Equal("CAB7", Car(1).registrationText);
        Assert.True(MissionManager.Instance.Missions[1].isComplete);
        Assert.Equal("$1000", Label("HeaderCash"));
        Do("tap MainMenu onClickStatsButton");
        Assert.Equal("$1000", Label("currentCashText"));
    }

    [Theory]
    [InlineData("onClickGarageButton", "Garage", VEHICLESELECTIONMENU)]
    [InlineData("onClickMissionsButton", "Missions", MISSIONSELECTIONMENU)]
    [InlineData("onClickSettingsButton", "Settings", SETTINGSMENU)]
    [InlineData("onClickFreeCashButton", "FreeCash", FREECASHMENU)]
    [InlineData("onClickInAppButton", "Store", INAPPMENU)]
    [InlineData("onClickStatsButton", "Stats", STATSMENU)]
    [InlineData("onClickLicenseButton", "License", LICENSEMENU)]
    [InlineData("onClickDailyRewardsButton", "DailyRewards", DAILYREWARDMENU)]
    public void EachMainMenuButtonSlidesItsScreenInAndEscapeComesBack(string button, string screen, GameManager.GameState state)
    {
        // Opening a screen slides it in and the main menu out, and the header stops taking input
        // while the screen is open.
        Do("tap MainMenu " + button);
        Assert.Equal(state, State);
        Assert.True(Get<Animator>(screen).GetBool("SlideIn"));
        Assert.True(Get<Animator>("MainMenu").GetBool("SlideOut"));
        Assert.False(Get<CanvasGroup>("Header").interactable);

        // The 1.5-second wait lets the slide finish before escape returns to the main menu.
        Do("wait 1.5", "key escape");
        Assert.Equal(MAINMENU, State);
        Assert.True(Get<Animator>(screen).GetBool("SlideOut"));
        Assert.True(Get<Animator>("MainMenu").GetBool("SlideIn"));
    }

    [Theory]
    [InlineData("onClickFreeCashButton", FREECASHMENU)]
    [InlineData("onClickInAppButton", INAPPMENU)]
    public void ScreensOpenedFromTheGarageGoBackToIt(string button, GameManager.GameState state)
    {
        // Screens opened from the garage hide the garage camera, and escape returns to the garage,
        // not the main menu.
        Do("tap MainMenu onClickGarageButton", "tap Garage " + button);
        Assert.Equal(state, State);
        Assert.False(Shown("Camera"));

        Do("wait 1.5", "key escape");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.True(Shown("Camera"));
    }

    [Fact]
    public void BuyingACarTakesItsPriceAfterTheConfirmationAndSavesIt()
    {
        // The Career button leads to the garage. The second car is locked and priced 2500.
        Do("tap MainMenu onClickCareerButton", "tap Garage NextVehicle", "wait 1");
        Assert.True(Shown("LockedPanel"));
        Assert.Equal("2500", Label("Price"));

        // With no cash, Buy opens the out-of-coins popup and records 2500 as the amount needed.
        Do("tap Garage BuyVehicle");
        Assert.Equal(OUTOFCOINS, State);
        Assert.True(Shown("OutOfCoins(Clone)"));
        Assert.Equal(2500, VehicleMenuManager.CoinsNeeded);

        Do("tap OutOfCoins(Clone) No");
        // The 3000 is added directly, so a second Buy now asks for confirmation and names the
        // price.
        Profile.AddCoins(3000);
        Do("tap Garage BuyVehicle");
        Assert.Equal(VEHICLEUNLOCK, State);
        Assert.Contains("$ 2500", Label("msgLabel"));

        // Yes takes 2500 of 3000, leaving 500. The save key uses a zero-based index, so car 2 is
        // saved as vehicle1IsLocked.
        Do("tap Confirm(Clone) YesClicked", "wait 1");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.False(Shown("Confirm(Clone)"));
        Assert.Equal(500, Cash);
        Assert.Equal("$500", Label("HeaderCash"));
        Assert.False(Car(2).isLocked);
        Assert.False(Shown("LockedPanel"));
        Assert.Contains("vehicle1IsLocked\tbool\tfalse", Saved());
    }

    [Fact]
    public void ConfirmationNoKeepsTheCarLockedAndTheCash()
    {
        Profile.AddCoins(3000);
        // No closes the confirmation without touching the lock or the cash.
        Do("tap MainMenu onClickGarageButton", "tap Garage NextVehicle", "tap Garage BuyVehicle", "tap Confirm(Clone) NoClicked");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.False(Shown("Confirm(Clone)"));
        Assert.True(Car(2).isLocked);
        Assert.Equal(3000, Cash);
    }

    [Fact]
    public void PlayOnAnUnlockedHealthyCarShowsTheLoadingScreenAndLoadsTheGame()
    {
        Do("tap MainMenu onClickCareerButton", "tap Garage Play");
        // The text is set on the spinner while the loading state is up, to check that its label
        // shows it.
        Get<SpinnerMenuHandler>("Spinner").SetText("Loading taxi");
        Assert.Equal(LOADING, State);
        Assert.True(Shown("Loading"));
        Assert.Equal("Loading taxi", Label("Spinner/textLbl"));
        Assert.False(Shown("Camera"));

        // After two seconds the gameplay scene is loaded, and the menu canvas is hidden and
        // disabled.
        Do("wait 2");
        Assert.Equal(GAMEPLAY, State);
        Assert.Equal("Gameplay", Application.loadedLevelName);
        Assert.Equal(0f, Get<CanvasGroup>("Menus").alpha);
        Assert.False(Get<Canvas>("MenuHandler").enabled);
    }

    [Theory]
    [InlineData("PreviousVehicle", 1, MenuScene.CarCount, 1)]
    [InlineData("NextVehicle", MenuScene.CarCount, 1, 1)]
    [InlineData("NextVehicle", 1, 4, 3)]
    public void GarageWrapsRoundTheCarsFromTheSavedOne(string button, int taps, int car, int saved)
    {
        // The saved car is where browsing starts. From car 1 Previous wraps to the last car, from
        // the last car Next wraps to car 1, and from car 3 one Next gives car 4.
        UserPrefs.currentVehicle = saved;
        Do("tap MainMenu onClickGarageButton");
        for (int i = 0; i < taps; i++)
        {
            Do("tap Garage " + button);
        }
        Do("wait 1");
        Assert.Equal(car, UserPrefs.currentVehicle);
        Assert.True(Shown("Car" + car));
        // Exactly one garage car model is shown at any time.
        Assert.Single(Enumerable.Range(1, MenuScene.CarCount), i => Shown("Car" + i));
    }

    [Theory]
    [InlineData(5, Beginner, true)]
    [InlineData(5, Pro, false)]
    [InlineData(7, Pro, true)]
    [InlineData(7, Master, false)]
    public void TheLastFourCarsNeedAProOrMasterLicence(int nexts, TaxiDataTypes.LicenseTypes licence, bool licenceNeeded)
    {
        // Five taps from car 1 reach car 6, which needs Pro; seven reach car 8, which needs
        // Master. A car the licence can open shows its price, and one it cannot shows an empty
        // price.
        Profile.currentLicense = licence;
        Do("tap MainMenu onClickGarageButton");
        for (int i = 0; i < nexts; i++)
        {
            Do("tap Garage NextVehicle");
        }
        Do("wait 1");
        Assert.Equal(licenceNeeded, Shown("LicenseNeeded"));
        Assert.Equal(!licenceNeeded, Shown("LockedPanel"));
        Assert.Equal(licenceNeeded ? "" : Car(nexts + 1).price.ToString(), Label("Price"));
    }

    [Fact]
    public void PaintRimsPlateAndRepairAreAppliedAndSaved()
    {
        Profile.AddCoins(3000);
        // Half health on 3000 cash gives a repair cost of 300.
        VehicleManager.Instance.DamageHealth(0.5f);
        Do("tap MainMenu onClickGarageButton", "wait 1");
        Assert.True(Shown("Repair"));
        Assert.Equal("$300", Label("RepairCost"));

        // Colour 3 costs 1000, the repair 300 and rim 1 500, which gives the running totals 2000,
        // 1700 and 1200.
        Do("tap Garage OnClickChangeColour 3");
        Assert.Equal(3, Car(1).upgradesData.currentColor);
        Assert.Equal(2000, Cash);
        Assert.Equal(Car(1).vehicleBodyColors[3], Get<GarageVehicleScript>("Car1").bodyColor[0].GetColor("_Color"));

        Do("type PlateField TAXI42");
        Assert.Equal("TAXI42", Car(1).registrationText);
        Assert.Equal("TAXI42", Get<TextMesh>("Car1/NumberPlate").text);

        Do("tap Garage OnClickRepair");
        Assert.Equal(1f, Car(1).health);
        Assert.Equal(1700, Cash);
        Assert.False(Shown("Repair"));

        Do("tap Garage OnClickWheelRimButton", "tap Garage OnClickChangeRim 1");
        Assert.Equal(1200, Cash);
        Assert.Equal(1, Car(1).upgradesData.currentWheel);

        // After the restart, every purchase, the plate, the health and the cash come back from the
        // save.
        Restart();
        Assert.Equal(3, Car(1).upgradesData.currentColor);
        Assert.True(Car(1).upgradesData.colorUnlocked[3]);
        Assert.True(Car(1).upgradesData.wheelUnlocked[1]);
        Assert.Equal(1, Car(1).upgradesData.currentWheel);
        Assert.Equal("TAXI42", Car(1).registrationText);
        Assert.Equal(1f, Car(1).health);
        Assert.Equal(1200, Cash);

        // Rim 1 is already unlocked, so choosing it again charges nothing and applies its wheel
        // texture.
        Do("tap MainMenu onClickGarageButton", "tap Garage OnClickWheelRimButton", "tap Garage OnClickChangeRim 1");
        Assert.Equal(1200, Cash);
        Assert.Same(VehicleManager.Instance.WheelTextures[1], Get<GarageVehicleScript>("Car1").tires[0].material.mainTexture);
    }

    [Fact]
    public void ShortCashOrAnEmptyPlateChangesNothingInTheGarage()
    {
        VehicleManager.Instance.DamageHealth(0.5f);
        // With no cash, colour 4 needs 1500 and opens the wheel-upgrade out-of-coins state without
        // changing the colour.
        Do("tap MainMenu onClickGarageButton", "tap Garage OnClickChangeColour 4");
        Assert.Equal(OUTOFCOINSWHEELUPGRADE, State);
        Assert.True(Shown("OutOfCoins(Clone)"));
        Assert.Equal(1500, VehicleMenuManager.CoinsNeeded);
        Assert.Equal(0, Car(1).upgradesData.currentColor);

        // Repair with no cash opens out-of-coins and leaves health at 0.5.
        Do("tap OutOfCoins(Clone) No", "tap Garage OnClickRepair");
        Assert.Equal(OUTOFCOINS, State);
        Assert.Equal(0.5f, Car(1).health);

        // An empty plate entry is ignored, and the plate keeps its "Player" text.
        Do("tap OutOfCoins(Clone) No", "type PlateField");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.Equal("Player", Car(1).registrationText);

        // Play on a locked car opens out-of-coins instead of loading, and the car stays locked.
        Do("tap Garage NextVehicle", "tap Garage Play");
        Assert.Equal(OUTOFCOINS, State);
        Assert.True(Car(2).isLocked);
    }

    [Fact]
    public void LicenceCardTakesTheNameTheAvatarAndABoughtUpgrade()
    {
        // The name typed in the second name field shows in all three name labels, and the chosen
        // avatar on all nine photos.
        Do("tap MainMenu onClickLicenseButton", "type NameField1 Alice", "tap License OnClickChangeAvatar 3");
        Assert.Equal("Alice", Profile.name);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("Alice", Label("Name" + i)));
        Assert.Equal(3, Profile.currentAvatar);
        Assert.All(Enumerable.Range(0, 9), i => Assert.Same(Profile.AvatarImages[3], Get<Image>("Photo" + i).sprite));

        // The upgrade to Pro costs 5000, leaving 1000. That is not enough for the next upgrade, so
        // the second tap opens out-of-coins and the licence stays Pro.
        Profile.AddCoins(6000);
        Do("tap License OnClickUpgradeLicense");
        Assert.Equal(Pro, Profile.currentLicense);
        Assert.Equal(1000, Cash);
        Assert.Equal("Pro", Label("LicenseType0"));
        Assert.True(Shown("OtherLicense1"));
        Assert.False(Shown("OtherLicense0"));

        Do("tap License OnClickUpgradeLicense");
        Assert.Equal(Pro, Profile.currentLicense);
        Assert.Equal(OUTOFCOINS, State);
        Assert.True(Shown("OutOfCoins(Clone)"));
    }

    [Theory]
    [InlineData(5, 0)]
    [InlineData(4, 4)]
    public void AvatarIdsOutsideTheStockPicturesAreIgnored(int id, int avatar)
    {
        Do("tap MainMenu onClickLicenseButton");
        // The handler is called directly with the id: 4 is accepted, and 5 leaves the avatar at 0
        // and its picture on the card.
        Get<LicenseMenuEventListener>("License").OnClickChangeAvatar(id);
        Assert.Equal(avatar, Profile.currentAvatar);
        Assert.Same(Profile.AvatarImages[avatar], Get<Image>("Photo0").sprite);
    }

    [Theory]
    [InlineData(Beginner, 1000, Beginner)]
    [InlineData(Beginner, 1001, Pro)]
    [InlineData(Beginner, 6000, Pro)]
    [InlineData(Pro, 5000, Pro)]
    [InlineData(Pro, 5001, Master)]
    public void XpAboveTheThresholdUpgradesTheLicenceOneStep(TaxiDataTypes.LicenseTypes start, int xp, TaxiDataTypes.LicenseTypes licence)
    {
        // XP must exceed the threshold: more than 1000 moves Beginner to Pro and more than 5000
        // moves Pro to Master. 6000 XP from Beginner still moves only one step.
        Profile.currentLicense = start;
        Profile.AddXP(xp);
        Assert.Equal(licence, Profile.currentLicense);
        Do("tap MainMenu onClickLicenseButton");
        Assert.Equal(licence.ToString(), Label("LicenseType0"));
    }

    [Theory]
    [InlineData(Beginner, 5000, Beginner, 5000)]
    [InlineData(Beginner, 5001, Pro, 1)]
    [InlineData(Pro, 10000, Pro, 10000)]
    [InlineData(Pro, 10001, Master, 1)]
    public void BuyingTheNextLicenceNeedsMoreCashThanItsCost(TaxiDataTypes.LicenseTypes start, int cash, TaxiDataTypes.LicenseTypes licence, int left)
    {
        // Cash must exceed the cost: 5000 is the Pro price and 10000 the Master price, so one
        // extra coin buys it and is all that is left.
        Profile.currentLicense = start;
        Profile.AddCoins(cash);
        Do("tap MainMenu onClickLicenseButton", "tap License OnClickUpgradeLicense");
        Assert.Equal(licence, Profile.currentLicense);
        Assert.Equal(left, Cash);
        Assert.Equal(licence == start, Shown("OutOfCoins(Clone)"));
    }

    [Fact]
    public void SelfieIsSavedAsAPngAndShownOnTheCard()
    {
        Do("tap MainMenu onClickLicenseButton", "tap License OnClickOpenCamera");
        Assert.True(Shown("TakePhoto"));

        // The half-second wait lets the photo be written. The checks compare the file's first four
        // bytes to a fixed header, set the avatar to the player's photo and show a 640-wide
        // picture on all nine photos.
        Do("tap License OnClickTakePhoto", "wait 0.5");
        Assert.False(Shown("TakePhoto"));
        byte[] png = File.ReadAllBytes(Path.Combine(saveFolder, "PlayerSelfie.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal((int)TaxiDataTypes.CharacterAvatars.Player, Profile.currentAvatar);
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(640, Get<Image>("Photo" + i).sprite.texture.width));
    }

    [Fact]
    public void SettingsChangeSoundTransmissionUnitsAndControlsAndSaveThem()
    {
        // The handler is fetched first so its sprite fields can be compared after the taps.
        LevelSettingsMenuEventListner settings = Get<LevelSettingsMenuEventListner>("Settings");
        Do("tap MainMenu onClickSettingsButton", "tap Settings ToggleSound", "tap Settings OnClickAutomaticTransmission",
            "tap Settings OnClickMPH", "tap Settings ChangeControlToTilt");
        Assert.False(UserPrefs.isSound);
        Assert.True(SoundManager.Instance.musicSource.mute);
        Assert.Same(settings.sprtSoundOff, settings.soundButtonImage.sprite);
        Assert.Equal(TaxiDataTypes.TransmissionValue.Automatic, Profile.transmission);
        Assert.Equal(TaxiDataTypes.SpeedMetricsValue.MpH, Profile.speedMetric);
        Assert.Equal((int)Constants.ACCELEROMETER_STATE.TILT, UserPrefs.accelerometerFactor);
        Assert.Same(settings.sprtTiltCntrlOn, settings.tiltControlImage.sprite);
        Assert.Same(settings.sprtSteerCntrlOff, settings.steerControlImage.sprite);
        // Each choice is saved at once; automatic, MPH and tilt are all stored as 1.
        Assert.Contains("isSound\tbool\tfalse", Saved());
        Assert.Contains("transmissionValue\tint\t1", Saved());
        Assert.Contains("speedMetric\tint\t1", Saved());
        Assert.Contains("accelerometerFactor\tint\t1", Saved());

        // Turning sound back on unmutes the music and starts it playing.
        Do("tap Settings ToggleSound");
        Assert.True(UserPrefs.isSound);
        Assert.False(SoundManager.Instance.musicSource.mute);
        Assert.True(SoundManager.Instance.musicSource.isPlaying);
    }

    [Fact]
    public void StatsScreenShowsThePlayerStats()
    {
        // The stats are replaced wholesale, so each label can be matched to a distinct value; the
        // cash labels add a dollar sign.
        Profile.playerStats = new TaxiDataTypes.PlayerStats
        {
            customersServed = 12, distanceTravel = 34, currentCash = 560, totalCashEarned = 7800, currentXP = 90
        };
        Do("tap MainMenu onClickStatsButton");
        Assert.Equal("12", Label("customersServedText"));
        Assert.Equal("34", Label("distanceTravelText"));
        Assert.Equal("$560", Label("currentCashText"));
        Assert.Equal("$7800", Label("totalCashEarnedText"));
        Assert.Equal("90", Label("currentXPText"));
    }

    [Fact]
    public void FreeCashPaysEachSocialRewardOnceAndTheVideoNothing()
    {
        // Twitter and review are tapped twice, but each reward pays only once and its button is
        // hidden. The video pays nothing, so three rewards give $3000.
        Do("tap MainMenu onClickFreeCashButton", "tap FreeCash twitterReward", "tap FreeCash facebookReward",
            "tap FreeCash reviewReward", "tap FreeCash twitterReward", "tap FreeCash reviewReward", "tap FreeCash videoReward");
        Assert.Equal(3 * Constants.rewardedCashAmount, Cash);
        Assert.Equal("$3000", Label("HeaderCash"));
        Assert.True(Profile.isTwitterRewarded && Profile.isFacebookRewarded && Profile.isReviewRewarded);
        Assert.False(Shown("twitterButton") || Shown("fbButton") || Shown("reviewButton"));
        Assert.True(Shown("videoButton"));
    }

    [Fact]
    public void StoreTabsShowTheirPanelAndPrices()
    {
        // The handler is fetched first so its tab sprites can be compared. The cash tab is the one
        // shown on opening.
        InAppPanelHandler store = Get<InAppPanelHandler>("Store");
        Do("tap MainMenu onClickInAppButton");
        Assert.True(Shown("buyCashPanel"));
        Assert.Equal("$0.99", Label("buyCashCosts0"));
        Assert.Equal("750,000", Label("buyCashRewardValues4"));

        // Switching tabs swaps the panels and the on and off sprites. The special offers panel
        // shows costs but hides the first reward value.
        Do("tap Store OnClickSpecialOffers");
        Assert.True(Shown("specialOffersPanel"));
        Assert.False(Shown("buyCashPanel"));
        Assert.Same(store.specialOffersOn, store.specialOffersButton.sprite);
        Assert.Same(store.buyCashOff, store.buyCashButton.sprite);
        Assert.Equal("$14.99", Label("specialOfferCosts4"));
        Assert.False(Shown("specialOfferRewardValues0"));

        Do("tap Store OnClickFreeRewards");
        Assert.True(Shown("freeCashPanel"));
        Assert.False(Shown("specialOffersPanel"));
    }

    [Theory]
    [InlineData("OnClickBuyCashPackage1", false, 0)]
    [InlineData("OnClickBuyCashPackage1", true, 15000)]
    public void CoinPacksAddTheirAmountOnlyWhenPaid(string button, bool paid, int cash)
    {
        // The billing answer is fixed for the purchase. Package 1 adds 15000 only when paid, and
        // the header follows.
        StoreBilling.AnswerPaidForTests(paid);
        Do("tap MainMenu onClickInAppButton", "tap Store " + button);
        Assert.Equal(cash, Cash);
        Assert.Equal("$" + cash, Label("HeaderCash"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpecialOfferButtonsFollowTheBoughtPackages(bool paid)
    {
        InAppPanelHandler store = Get<InAppPanelHandler>("Store");
        StoreBilling.AnswerPaidForTests(paid);
        // Package 2 is button 1. Its button is disabled right after the tap whether or not the
        // purchase succeeded.
        Do("tap MainMenu onClickInAppButton", "tap Store OnClickSpecialOffers", "tap Store OnClickSpecialPackage2");
        Assert.False(store.specialOfferButtons[1].interactable);
        Assert.Equal(paid, UserPrefs.specialPackagesBoughtArray[1]);

        // Switching tabs refreshes the buttons, and button 1 is enabled again only when the
        // purchase failed.
        Do("tap Store OnClickBuyCash", "tap Store OnClickSpecialOffers");
        Assert.Equal(!paid, store.specialOfferButtons[1].interactable);
        Assert.True(store.specialOfferButtons[0].interactable);
    }

    [Fact]
    public void LockedFreeRideOpensTheUnlockPopupWhichBuysTheMode()
    {
        // A locked free ride opens the unlock popup showing only the free mode label, and cancel
        // returns to the main menu.
        Do("tap MainMenu onClickFreeRideButton");
        Assert.Equal(MODESELECTIONMENU, State);
        Assert.True(Shown("UnlockModes") && Shown("label_free"));
        Assert.False(Shown("label_career"));

        Do("tap UnlockModes onClickCancel", "wait 0.1");
        Assert.Equal(MAINMENU, State);
        Assert.False(Shown("UnlockModes"));

        // Exactly the unlock price is enough here, which leaves 0 cash and opens the mode.
        Profile.AddCoins(PlayerData.freeModeUnlockPrice);
        Do("tap MainMenu onClickFreeRideButton", "tap UnlockModes onClickUnlockMode", "wait 0.1");
        Assert.True(Profile.isFreeModeUnlocked);
        Assert.Equal(0, Cash);
        Assert.False(Shown("UnlockModes"));

        // Once unlocked, Free Ride goes straight to the garage with the free game mode set.
        Do("tap MainMenu onClickFreeRideButton");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.Equal(Constants.GAME_MODE.FREE, Constants.GameMode);
    }

    [Theory]
    [InlineData("MainMenu onClickGarageButton|Garage NextVehicle|Garage BuyVehicle", "No", VEHICLESELECTIONMENU)]
    [InlineData("MainMenu onClickGarageButton|Garage NextVehicle|Garage BuyVehicle", "GetMore", INAPPMENU)]
    [InlineData("MainMenu onClickGarageButton|Garage NextVehicle|Garage BuyVehicle", "OnClickWatchVideo", VEHICLESELECTIONMENU)]
    [InlineData("MainMenu onClickFreeRideButton|UnlockModes onClickUnlockMode", "GetMore", INAPPMENU)]
    public void OutOfCoinsButtonsCloseItAndGoBackOrToTheStore(string taps, string button, GameManager.GameState state)
    {
        // Each '|'-separated part is prefixed with "tap". With no cash, buying a car or unlocking
        // free ride both reach out-of-coins.
        Do(taps.Split('|').Select(tap => "tap " + tap).ToArray());
        Assert.Equal(OUTOFCOINS, State);
        Assert.True(Shown("OutOfCoins(Clone)"));

        // No and watching the video return to the garage, and GetMore slides the store in. No
        // choice adds cash.
        Do("tap OutOfCoins(Clone) " + button, "wait 0.1");
        Assert.Equal(state, State);
        Assert.False(Shown("OutOfCoins(Clone)"));
        Assert.Equal(state == INAPPMENU, Get<Animator>("Store").GetBool("SlideIn"));
        Assert.Equal(0, Cash);
    }

    [Theory]
    [InlineData(VEHICLEUNLOCK, "Confirm(Clone)")]
    [InlineData(OUTOFCOINS, "OutOfCoins(Clone)")]
    [InlineData(LEVELNOTUNLOCKED, "PurchaseNotice(Clone)")]
    [InlineData(EPISODEUNLOCK, "NewEpisode(Clone)", "LevelUnlockedOk")]
    public void EnteringAStateOpensItsPopupAndLeavingItClosesIt(GameManager.GameState state, string popup, string button = null)
    {
        // Entering a state directly spawns exactly one clone popup, and entering the main menu
        // removes it.
        UserPrefs.currentFontEpisode = 1;
        GameManager.Instance.ChangeState(state);
        Do("wait 0.1");
        Assert.Single(EngineHost.SceneObjects, go => go.name.EndsWith("(Clone)"));
        Assert.True(Shown(popup));
        if (button != null)
        {
            Do("tap " + popup + " " + button);
        }
        // Only the NewEpisode row taps its button, and only that case marks episode 2 unlocked and
        // hides its lock overlay.
        Assert.Equal(button != null, UserPrefs.episodeUnlockArray[2] && !Player.Find("Carousel/episodeLockOverlays2").activeSelf);

        GameManager.Instance.ChangeState(MAINMENU);
        Do("wait 0.1");
        Assert.False(Shown(popup));
    }

    [Theory]
    [InlineData("RateUs onClickStar5", LEVELCOMPLETE)]
    [InlineData("UnlockLevel bttnUnlockClicked", STATSMENU)]
    [InlineData("UnlockAll NoBtn", MAINMENU)]
    [InlineData("NewCarNotice OnClickCross", MAINMENU)]
    [InlineData("ShareDialog OnClickOK", MAINMENU)]
    public void MenuPopupsRateUnlockNoticeAndShareDoTheirJob(string tap, GameManager.GameState state)
    {
        // The popup name is the first word of the tap line.
        string popup = tap.Split(' ')[0];
        UserPrefs.currentFontEpisode = 1;
        Do("tap MainMenu onClickStatsButton", "tap " + tap, "wait 0.6");
        Assert.Equal(state, State);
        // Only the RateUs row logs a store link being opened. Only UnlockLevel unlocks episode 2,
        // and every popup except NewCarNotice stays in the scene.
        Assert.Equal(popup == "RateUs", log.ToString().Contains("OpenURL: market://details?id=com.example.taxigame"));
        Assert.Equal(popup == "UnlockLevel", UserPrefs.episodeUnlockArray[2] && !Player.Find("EpisodeMenu/episodeLockOverlays2").activeSelf);
        Assert.Equal(popup != "NewCarNotice", EngineHost.SceneObjects.Any(go => go.name == popup));
    }

    [Fact]
    public void EscapeClosesThePurchaseNoticeBackToTheScreenBefore()
    {
        Do("tap MainMenu onClickGarageButton");
        GameManager.Instance.ChangeState(LEVELNOTUNLOCKED);
        // Escape closes the purchase notice and returns to the garage state it was opened from.
        Do("key escape", "wait 0.1");
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.False(Shown("PurchaseNotice(Clone)"));
    }

    [Fact]
    public void MissionScreenListsTheMissionsAndChoosingOneOpensTheGarage()
    {
        // A completed mission shows its mark in the list. Choosing mission 2 sets missions mode
        // and the current mission, then opens the garage with its camera.
        MissionManager.Instance.Missions[1].isComplete = true;
        Do("tap MainMenu onClickMissionsButton");
        Assert.Equal(MissionManager.Instance.Missions[0].missionObjective, Label("missionObjectiveTexts0"));
        Assert.True(Shown("missionCompleteMarks1"));
        Assert.False(Shown("missionCompleteMarks0"));

        Do("tap Missions OnClickMission 2");
        Assert.Equal(Constants.GAME_MODE.MISSIONS, Constants.GameMode);
        Assert.Equal(2, MissionManager.Instance.currentMission);
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.True(Shown("Camera"));
    }

    [Theory]
    [InlineData(60, 100, 0)]
    [InlineData(100, 100, 0)]
    [InlineData(500, 200, 300)]
    public void CashNeverGoesBelowZero(int cash, int cost, int left)
    {
        Profile.AddCoins(cash);
        // Subtracting more than the balance leaves 0, and the clamped value is saved followed by a
        // newline.
        Profile.SubtractCoins(cost);
        Assert.Equal(left, Cash);
        Assert.Contains("playerCurrentCash\tint\t" + left + "\n", Saved());
    }

    [Theory]
    [InlineData("3000", 2)]
    [InlineData("3001", 5)]
    public void MoreThan3000MbOfMemorySetsQualityLevel5(string memory, int level)
    {
        // The memory is reported through an environment variable, and the restart uses its own
        // data folder. Exactly 3000 MB gives level 2 and 3001 gives level 5.
        System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_MEMORY_MB", memory);
        EngineHost.PersistentDataPath = Path.Combine(saveFolder, "device");
        try
        {
            Restart();
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
        finally
        {
            // The variable is cleared even when an assertion fails, so later restarts see no
            // override.
            System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_MEMORY_MB", null);
        }
    }

    [Fact]
    public void TapsReachOnlyWhatAButtonIsBoundTo()
    {
        Do("tap MainMenu onClickGarageButton", "tap Garage NextVehicle");
        foreach (string line in new[] { "tap PlayerData AddCoins 100000", "tap PlayerData AddXP 6000",
            "tap GameManager ChangeState LEVELCOMPLETE", "tap Garage VehiclePurchaseSuccessfull", "tap Garage OnClickChangeColour 5" })
        {
            // Lines naming methods or arguments that no button is bound to return an error and
            // change no state, cash, XP or lock.
            Assert.StartsWith("error:", Player.Do(line));
        }
        Assert.Equal(VEHICLESELECTIONMENU, State);
        Assert.Equal(0, Cash);
        Assert.Equal(0, Profile.playerStats.currentXP);
        Assert.True(Car(2).isLocked);
    }

    [Fact]
    public void PositionMarkerHidesItselfAndTheGarageCameraFollowsTheGarage()
    {
        // The car position marker is hidden from the start, and the garage camera shows only while
        // the garage is open.
        Assert.False(Player.Find("CarPosition").activeSelf);
        Assert.False(Shown("Camera"));
        Do("tap MainMenu onClickGarageButton");
        Assert.True(Shown("Camera"));
        Do("wait 1.5", "key escape");
        Assert.False(Shown("Camera"));
    }
}
