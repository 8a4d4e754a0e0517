/*
 * Plays levels through the host's Start and Command, as typed input would, and checks active
 * objects, texts, saved PlayerPrefs, time scale, wheel torque and pose, camera position and logged
 * ad placements. Play clears progress and game time first, Run returns only its own output, and
 * Dispose fails a test whose messages found no receiver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in, PlayerPrefs and the scene are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Holds all console output of one test from Play on, for Run's slices and Dispose's check.
    /// </summary>
    private readonly StringWriter log = new();

    // Starts the level as the host does, from no saved progress, normal time and a new scene.
    private TruckGamePlay Play(int level, int vehicle = 0, bool free = false)
    {
        PlayerPrefs.DeleteAll();
        (Time.timeScale, Time.time) = (1f, 0f);
        Console.SetOut(log);
        Program.Start(level, vehicle, free);
        return Program.GamePlay;
    }

    // Types the commands into the host and returns what was logged meanwhile.
    private string Run(params string[] commands)
    {
        // Only output written after this point is returned, so an earlier ad line cannot satisfy a
        // later Shows.
        int start = log.GetStringBuilder().Length;
        Array.ForEach(commands, Program.Command);
        return log.ToString().Substring(start);
    }

    private static bool[] On(params GameObject[] objects) => objects.Select(o => o.activeSelf).ToArray();

    // Every message a test's commands send reaches its receiver.
    public void Dispose() => Assert.DoesNotContain("has no receiver", log.ToString());

    private static void Shows(string placement, string logged) => Assert.Contains("Ad shown: " + placement, logged);

    private static int[] Saved(params string[] keys) => keys.Select(PlayerPrefs.GetInt).ToArray();

    [Theory]
    [InlineData(0, 1)] // object collection, cargo group 0, the cargo vehicle
    [InlineData(1, 0)] // photo, no cargo, the passenger rickshaw
    [InlineData(5, 0)] // checkpoint, cargo group 1
    public void StartingALevelSetsUpOnlyThatLevelAndVehicle(int level, int vehicle)
    {
        var game = Play(level, vehicle);
        var info = game.Levels[level];
        var cargo = game.SelectedRickShaw.transform.GetChild(0);
        int group = info.selectedAssetsIndex;
        // Every other level's object must test false, meaning null or destroyed.
        Assert.Equal(new[] { level }, Enumerable.Range(0, 10).Where(i => game.TLevels[i]));
        Assert.Equal((info.LevelHelpText, info.ObjectiveText), (game.ObjectiveText.text, game.MainObjectiveText.text));
        Assert.Equal(new[] { info.isObjectCollection, info.isPhotoCaptured, info.isCheckpoint }, On(game.ObjectTarget, game.PhotoTarget, game.CheckPointTarget));
        // The other vehicle's slot must be null itself, because a destroyed object is still a
        // reference and would not equal null.
        Assert.Equal(new[] { game.SelectedRickShaw, null }, new[] { game.RickShaws[vehicle], game.RickShaws[1 - vehicle] });
        Assert.Equal(info.RickShawPosition.transform.position, game.SelectedRickShaw.transform.position);
        Assert.Equal(vehicle == 1, game.isCargoAuto);
        // Group 0 shows the count and group 0 and hides group 1, group 1 does the reverse, and
        // group -1 hides the count and leaves both groups on.
        Assert.Equal(new[] { group != -1, group != 1, group != 0 }, On(game.AssetsCount, cargo.GetChild(0).gameObject, cargo.GetChild(1).gameObject));
        // TargetText keeps the null text every Text gets at build time when the level has no
        // cargo.
        Assert.Equal(group == -1 ? null : "4 / 4", game.TargetText.text);
    }

    [Fact]
    public void FreeModeHidesTheMapAndPutsTheVehicleAtAFreePositionWithoutPassengers()
    {
        var game = Play(3, 1, free: true);
        var vehicle = game.SelectedRickShaw.transform;
        Assert.Contains(game.FreePositions, p => (p.transform.position, p.transform.rotation).Equals((vehicle.position, vehicle.rotation)));
        // new bool[5] is five falses: the map, the count, the cargo holder and both passengers are
        // all off.
        Assert.Equal(new bool[5], On(game.MapObject, game.AssetsCount, vehicle.GetChild(0).gameObject, vehicle.GetChild(1).gameObject, vehicle.GetChild(2).gameObject));
        Assert.Null(game.RickShaws[0]);
    }

    [Fact]
    public void HelpAppearsAfterTenSecondsUntilTheCameraIsFirstSwitched()
    {
        var game = Play(0);
        // 79 frames of 0.125 s bring game time to 9.875, and the next frame brings it to 10.0.
        Run("wait 9.875");
        Assert.False(game.help.activeSelf);
        Run("wait 0.125");
        Assert.True(game.help.activeSelf);
        Run("GamePlay CameraSwitch");
        Assert.False(game.help.activeSelf);
        Assert.Equal(11, PlayerPrefs.GetInt("firsttimeHelp"));
        // PlayerPrefs survive the scene load, and after the restart help stays off past the
        // ten-second mark.
        Run("GamePlay RestartClick", "wait 10");
        Assert.False(Program.GamePlay.help.activeSelf);
    }

    [Fact]
    public void ControllSwitchSwapsArrowsAndSteeringEachPress()
    {
        var game = Play(0);
        Run("GamePlay ControllSwitch");
        Assert.Equal(new[] { false, true, true, false }, On(game.Arrow, game.Steering, game.ArrowIcon, game.SteeringIcon));
        Run("GamePlay ControllSwitch");
        Assert.Equal(new[] { true, false, false, true }, On(game.Arrow, game.Steering, game.ArrowIcon, game.SteeringIcon));
    }

    [Fact]
    public void LosingAllTheCargoCountsDownToGameOver()
    {
        var game = Play(0);
        // Three losses leave 1 of the 4 items and no game over; the fourth leaves 0 and shows it.
        Run("GamePlay ResetTarget", "GamePlay ResetTarget", "GamePlay ResetTarget");
        Assert.Equal(("1 / 4", false), (game.TargetText.text, game.GameOverController.activeSelf));
        Run("GamePlay ResetTarget");
        Assert.Equal(("0 / 4", true), (game.TargetText.text, game.GameOverController.activeSelf));
    }

    /// <summary>
    /// Cargo kept to stars and coins: 4 of 4 gives 3 stars and 300 coins, 2 of 4 gives 2 and 150,
    /// and 1 of 4 gives 1 and 100.
    /// </summary>
    [Theory]
    [InlineData(0, 3, 300)]
    [InlineData(2, 2, 150)] // 50 % kept
    [InlineData(3, 1, 100)]
    public void CompletingALevelGivesStarsAndCoinsByTheCargoKept(int lost, int stars, int coins)
    {
        var game = Play(0);
        Run(Enumerable.Repeat("GamePlay ResetTarget", lost).ToArray());
        // Run captures the output of both commands, so the ad line may appear during the wait.
        Shows("ShowGameCompleteScreenAddNonStatic", Run("GamePlay JeepGameCompleted", "wait 1"));
        Assert.True(game.GameCompleteController.activeSelf);
        Assert.Equal(stars, Enumerable.Range(0, 3).Count(i => game.gameCompleteStars.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(coins.ToString(), game.EarnedCoinText.text);
        Assert.Equal(new[] { coins, stars, 1 }, Saved("BusTotalCoins", "Star0", "lockFrom"));
        Assert.Equal(0.01f, Time.timeScale);
    }

    [Fact]
    public void ReplayingTheLastLevelKeepsTheBetterStarsAndUnlocksNothingPastIt()
    {
        Play(9);
        // Set after Play, which clears prefs, as earlier progress: level 9 unlocked, 3 stars and
        // 50 coins.
        PlayerPrefs.SetInt("lockFrom", 9);
        PlayerPrefs.SetInt("Star9", 3);
        PlayerPrefs.SetInt("BusTotalCoins", 50);
        Run("GamePlay ResetTarget", "GamePlay JeepGameCompleted", "wait 1");
        // 200 is the 50 saved above plus 150 from this run. Star9 keeps its 3, and lockFrom does
        // not go past 9.
        Assert.Equal(new[] { 200, 3, 9 }, Saved("BusTotalCoins", "Star9", "lockFrom"));
    }

    [Theory]
    [InlineData("GameOver")]
    [InlineData("OutOfFuel")]
    [InlineData("TimesUp")]
    public void FailingShowsItsScreenAndStopsTheGame(string failure)
    {
        var game = Play(0);
        Shows("ShowGameFaillScreenAddNonStatic", Run("GamePlay " + failure));
        Assert.Equal(new[] { "GameOver", "OutOfFuel", "TimesUp" }.Select(f => f == failure), On(game.GameOverController, game.OutOfFuelController, game.TimesUpController));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTheGameAndResumeRunsItAgain()
    {
        var game = Play(0);
        // While paused, 80 frames leave game time where it was, so help is still off.
        Shows("ShowGamePausedAddNonStatic", Run("GamePlay PausedClick", "wait 10"));
        Assert.Equal(new[] { true, true, false }, new[] { game.GameSounds.ButtonAudioSource.isPlaying, game.PausedController.activeSelf, game.help.activeSelf });
        Run("GamePlay ResumedClick", "wait 10");
        Assert.Equal(new[] { false, true }, On(game.PausedController, game.help));
    }

    [Fact]
    public void TakingThePhotoPlaysItsSound()
    {
        var game = Play(1);
        Run("GamePlay TuKhichMeriPhoto");
        Assert.True(game.GameSounds.photoAudioSource.isPlaying);
    }

    /// <summary>
    /// Restarting level 3 reloads 3, next from 3 loads 4, next from the last level 9 stays at 9,
    /// and home keeps SelectedTask 3 and goes to the main menu.
    /// </summary>
    [Theory]
    [InlineData("RestartClick", 3, 3)]
    [InlineData("NextClick", 3, 4)]
    [InlineData("NextClick", 9, 9)]
    [InlineData("HomeClick", 3, 3)]
    public void LeavingTheLevelLoadsTheNextScene(string button, int level, int loaded)
    {
        var game = Play(level);
        string logged = Run("GamePlay " + button);
        Assert.Equal(button == "HomeClick", logged.Contains("Ad shown: ShowBackToMainMenuScreenAddNonStatic"));
        // Read on the old instance, whose fields still reach its objects after the unload.
        Assert.Equal(new[] { true, true }, new[] { game.loading.activeSelf, game.GameSounds.ButtonAudioSource.isPlaying });
        Assert.Equal(loaded, PlayerPrefs.GetInt("SelectedTask"));
        // A gameplay scene loaded by index has no name, hence null.
        Assert.Equal(button == "HomeClick" ? "MainMenu" : null, SceneManager.GetActiveScene().name);
        // Only the main menu keeps the old instance; every other button builds a new one.
        Assert.Equal(button == "HomeClick", Program.GamePlay == game);
        Assert.Equal(loaded, Program.GamePlay.LevelNo);
    }

    [Fact]
    public void AnAdButtonShowsItsPlacementThroughTheAdInitializer()
    {
        Play(0);
        Shows("ShowGameStartedAddNonStatic", Run("AdCallingTest ShowGameStartedAdd"));
    }

    [Fact]
    public void GearAndPedalDriveTheWheelsForwardBackwardOrNot()
    {
        var vehicle = Play(2, 1).SelectedRickShaw.GetComponent<RickShawController>();
        var torques = new List<float>();
        foreach (string button in new[] { "RacePressed", "TgleGear", "RaceUnPressed", "TgleGear", "RacePressed" })
        {
            Run("GamePlay " + button);
            torques.Add(vehicle.DriveWheels.Select(wheel => wheel.motorTorque).Distinct().Single());
        }
        float forward = vehicle.MotorTorque;
        // Pedal down gives +50, reverse while down gives -50, pedal up gives 0, forward with the
        // pedal up stays 0, and pedal down again gives +50.
        Assert.Equal(new[] { forward, -forward, 0f, 0f, forward }, torques);
    }

    [Fact]
    public void WheelMeshesRestOnTheGroundAndTurnWhenDriven()
    {
        Play(2, 1);
        var mesh = GameObject.Find("Wheel0").GetComponent<WheelColliderSync>();
        var collider = mesh.TyreWheelColliderGameObject;
        var still = mesh.transform.rotation;
        Run("wait 1");
        Assert.Equal(still, mesh.transform.rotation);
        Run("GamePlay RacePressed", "wait 0.125");
        Assert.NotEqual(still, mesh.transform.rotation);
        // The collider is 0.6 up, so the pose drops by 0.1 and the mesh rests at y 0.5, the
        // radius.
        Assert.Equal(collider.transform.position with { y = collider.GetComponent<WheelCollider>().radius }, mesh.transform.position);
    }

    [Fact]
    public void TheCameraFollowsTheSelectedVehicle()
    {
        var game = Play(2, 1);
        game.SelectedRickShaw.transform.position = new Vector3(3f, 0f, 4f);
        Run("wait 0.125");
        // (3, 0, 4) plus the offset (0, 3, -6) gives (3, 3, -2) after one frame.
        Assert.Equal(new Vector3(3f, 0f, 4f) + game.cameraSelection.GetComponent<CameraSelection>().Offset, game.cameraSelection.transform.position);
    }

    [Theory]
    [InlineData(0)] // object collection
    [InlineData(2)] // checkpoint
    public void TheLevelTimerEndsInTimesUpAfterTheLevelsTimeButNotWhilePaused(int level)
    {
        var game = Play(level);
        // For level 0, with LTime 20, the last wait is 11.875 s, or 95 frames. Game time reaches
        // 21.875 with no times-up and 22.0 one frame later, and the 60 paused seconds add nothing.
        Run("wait 10", "GamePlay PausedClick", "wait 60", "GamePlay ResumedClick", $"wait {game.Levels[level].LTime - 8.125f}");
        Assert.False(game.TimesUpController.activeSelf);
        Run("wait 0.125");
        Assert.True(game.TimesUpController.activeSelf);
    }
}
