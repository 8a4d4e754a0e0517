// Does the Unity player's part: builds the gameplay scene in code (no scene file, no art), runs frames,
// and turns typed commands into the button presses and triggers a player would cause.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Build index passed to LoadScene. A scene loaded by index has no name here, so InGame stays
    /// true and the sceneLoaded handler builds the gameplay objects.
    /// </summary>
    const int GamePlayScene = 1;
    /// <summary>
    /// Length of each frame that wait runs. The frame count rounds up: "wait 10" runs 80 frames,
    /// and "wait 0.3" runs three frames, which is 0.375 seconds.
    /// </summary>
    const float Frame = 0.125f;
    /// <summary>
    /// BuildScene sets this on every load of a non-menu scene. Each load gives a new instance, and
    /// the objects the old instance refers to are destroyed.
    /// </summary>
    public static TruckGamePlay GamePlay;

    /// <summary>
    /// Runs before Program is first used, so the handler is in place before Start's first load. A
    /// scene named MainMenu only prints a line; any other scene is built in code.
    /// </summary>
    static Program() => SceneManager.sceneLoaded += (scene, mode) =>
    {
        if (scene.name == "MainMenu")
            Console.WriteLine("Main menu reached.");
        else
            GamePlay = BuildScene();
    };

    static bool InGame => SceneManager.GetActiveScene().name != "MainMenu";

    public static void Main(string[] args)
    {
        // Expects the level and the vehicle as integers in the first two arguments. A third
        // argument of exactly "free" turns free mode on.
        Start(int.Parse(args[0]), int.Parse(args[1]), args.Length > 2 && args[2] == "free");
        Status();
        // InGame is checked before each read, so a command that reaches the main menu ends the
        // loop without waiting for more input. End of input also ends the loop.
        for (string line; InGame && (line = Console.ReadLine()) != null;)
        {
            Command(line);
            if (InGame)
                Status();
        }
    }

    // Stores the choice as the main menu would, then loads the gameplay scene and starts it.
    public static void Start(int level, int vehicle, bool free)
    {
        PlayerPrefs.SetInt("SelectedTask", level);
        PlayerPrefs.SetInt("SelectedBus", vehicle);
        PlayerPrefs.SetInt("FreeMode", free ? 1 : 0);
        // LoadScene only records the request. The load happens at the end of the frame that Settle
        // runs.
        SceneManager.LoadScene(GamePlayScene);
        Settle();
    }

    // "<object> <message> [number]" sends the message as a button or trigger would; "wait <seconds>" runs frames.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A wait whose number does not parse falls through to the object lookup below, which looks
        // for an active object named "wait".
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
            for (int frame = 0; frame < seconds / Frame; frame++)
                Engine.Step(Frame);
        else if ((words.Length == 2 || words.Length == 3 && float.TryParse(words[2], out _)) && GameObject.Find(words[0]) is GameObject target)
        {
            if (words.Length > 2)
                target.SendMessage(words[1], int.TryParse(words[2], out int number) ? (object)number : float.Parse(words[2]));
            else
                target.SendMessage(words[1]);
            Settle();
        }
        else
            Console.WriteLine("Commands: <active object> <message> [number], or wait <seconds>");
    }

    // A frame with no game time, and one more when it loaded the gameplay scene, so that the new scene starts.
    static void Settle()
    {
        var before = GamePlay;
        Engine.Step(0f);
        // A scene load leaves a new GamePlay, so a second zero-length frame gives the new
        // behaviours their Awake and Start. A load of the main menu keeps GamePlay and gets one
        // frame.
        if (GamePlay != before)
            Engine.Step(0f);
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static TruckGamePlay BuildScene()
    {
        var game = new GameObject("GamePlay").AddComponent<TruckGamePlay>();
        // Every public GameObject field except the two left null gets an empty object named after
        // the field. Every Component-typed field gets a new object carrying that component, and
        // Text fields start with null text. Array fields match neither and are filled below.
        foreach (var field in typeof(TruckGamePlay).GetFields())
            if (field.FieldType == typeof(GameObject) && field.Name != "SelectedRickShaw" && field.Name != "AutoPassenger")
                field.SetValue(game, new GameObject(field.Name));
            else if (field.FieldType.IsSubclassOf(typeof(Component)))
                field.SetValue(game, new GameObject(field.Name).AddComponent(field.FieldType));
        game.GameSounds.ButtonAudioSource = game.GameSounds.gameObject.AddComponent<AudioSource>();
        game.GameSounds.photoAudioSource = new GameObject("PhotoSound").AddComponent<AudioSource>();
        // Three stars start inactive. Status counts how many of these first three children are
        // active.
        for (int star = 0; star < 3; star++)
            Child("Star" + star, game.gameCompleteStars).SetActive(false);
        // Both timers are named Timer, so Find in Status returns the first one that is active: the
        // ObjectTarget timer before the CheckPointTarget timer.
        foreach (var target in new[] { game.ObjectTarget, game.CheckPointTarget })
            Child("Timer", target).AddComponent<TargetTimer>().GamePlay = game.gameObject;
        game.cameraSelection.AddComponent<CameraSelection>().Offset = new Vector3(0f, 3f, -6f);
        game.SelectedLevelInfo = new LevelInfoRickShaw();
        game.TLevels = new GameObject[10];
        game.Levels = new LevelInfoRickShaw[10];
        game.FreePositions = new GameObject[10];
        string[] objectives = { "Collect the goods", "Take the photo", "Reach the checkpoint" };
        for (int i = 0; i < 10; i++)
        {
            game.TLevels[i] = new GameObject("Level" + i);
            // Level i cycles its objective by i % 3: collect, photo, checkpoint. Photo levels get
            // cargo index -1 and the rest get i % 2, so level 0 uses group 0 and level 5 uses
            // group 1. LTime is 20 + i.
            game.Levels[i] = new LevelInfoRickShaw
            {
                selectedAssetsIndex = i % 3 == 1 ? -1 : i % 2,
                AssetIcon = new Sprite(),
                RickShawPosition = Child("Start", game.TLevels[i]),
                LevelHelpText = "Level " + i + ": " + objectives[i % 3],
                ObjectiveText = objectives[i % 3],
                isObjectCollection = i % 3 == 0,
                isPhotoCaptured = i % 3 == 1,
                isCheckpoint = i % 3 == 2,
                LTime = 20 + i,
            };
            game.Levels[i].RickShawPosition.transform.position = new Vector3(10f * i, 0f, 0f);
            // Free positions sit 5 apart along x at z 50, each turned 36 degrees further about y
            // than the one before.
            game.FreePositions[i] = new GameObject("FreePosition" + i);
            game.FreePositions[i].transform.position = new Vector3(5f * i, 0f, 50f);
            game.FreePositions[i].transform.Rotate(0f, 36f * i, 0f);
        }
        game.RickShaws = new GameObject[2];
        for (int v = 0; v < 2; v++)
        {
            // Child 0 holds the cargo groups, the next two are passengers, then the wheels.
            var vehicle = game.RickShaws[v] = new GameObject(v == 0 ? "PassengerRickShaw" : "CargoRickShaw");
            var cargo = Child("Cargo", vehicle);
            for (int group = 0; group < 2; group++)
            {
                var items = Child("CargoGroup" + group, cargo);
                for (int item = 0; item < 4; item++)
                    Child("Item" + item, items);
            }
            Child("Passenger1", vehicle);
            Child("Passenger2", vehicle);
            var controller = vehicle.AddComponent<RickShawController>();
            controller.MotorTorque = 50f;
            controller.DriveWheels = new WheelCollider[3];
            for (int w = 0; w < 3; w++)
            {
                var collider = Child("WheelCollider" + w, vehicle);
                // One wheel sits at z 1 and two at z -1, all 0.6 up. With radius 0.5 and
                // suspension 0.2, the pose drops by clamp(0.1, 0, 0.2) = 0.1, so each wheel centre
                // rests at y 0.5.
                collider.transform.position = new Vector3(w - 1f, 0.6f, w == 1 ? 1f : -1f);
                controller.DriveWheels[w] = collider.AddComponent<WheelCollider>();
                controller.DriveWheels[w].suspensionDistance = 0.2f;
                Child("Wheel" + w, vehicle).AddComponent<WheelColliderSync>().TyreWheelColliderGameObject = collider;
            }
        }
        var ads = new GameObject("AdInitializer");
        ads.AddComponent<AdInitializerJS>();
        ads.AddComponent<AdService>();
        new GameObject("AdCallingTest").AddComponent<AdCallingTestJS>();
        return game;
    }

    // What a player would see: the screens on, the texts, the stars, the time scale, the saved progress,
    // the gear, the wheels' torque and turn, the camera and the time left.
    static void Status()
    {
        var fields = typeof(TruckGamePlay).GetFields().Select(field => (field.Name, value: field.GetValue(GamePlay))).ToArray();
        // The implicit bool skips null and destroyed objects. Because activeSelf is used, a screen
        // counts as on even when its parent is off.
        Console.WriteLine("On: " + string.Join(", ", fields.Where(f => f.value is GameObject screen && screen && screen.activeSelf).Select(f => f.Name)));
        Console.WriteLine(string.Join(" | ", fields.Where(f => f.value is Text).Select(f => f.Name + ": " + ((Text)f.value).text)));
        int stars = Enumerable.Range(0, 3).Count(star => GamePlay.gameCompleteStars.transform.GetChild(star).gameObject.activeSelf);
        Console.WriteLine($"Stars shown: {stars} | timeScale: {Time.timeScale} | " + string.Join(", ", new[] { "lockFrom", "Star" + GamePlay.LevelNo, "BusTotalCoins", "SelectedTask" }.Select(key => key + " " + PlayerPrefs.GetInt(key))));
        var vehicle = GamePlay.SelectedRickShaw.GetComponent<RickShawController>();
        var timer = GameObject.Find("Timer")?.GetComponent<TargetTimer>();
        Console.WriteLine($"Gear: {(vehicle.isReverseGear ? "reverse" : "forward")} | torque: {vehicle.DriveWheels[0].motorTorque} | wheel: {GameObject.Find("Wheel0").transform.rotation} | camera: {GamePlay.cameraSelection.transform.position} | time left: {timer?.TimeLeft}");
    }
}
