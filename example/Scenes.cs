/*
 * Builds every scene and prefab for the command host from code. Register runs once: it builds the
 * prefabs, then adds Menu, Garage, Loading and one driving scene for each name in the
 * GameConstructor prefab's sceneNames, and all of those share the Drive builder. Prefabs are
 * stored in Resources under their names, so Resources.Load and SingletonPrefab can find them.
 * Scene builders are handed to Engine.AddScene as delegates and read those prefabs and the saved
 * prefs. Every button in a popup is wired to close that popup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CyneVik;
using CyneVik.GameConstructor;
using TrafficRacer;

/// <summary>
/// The host's scenes and prefabs, built in code with just the objects, child names, fields and
/// button wiring that the scripts look up. Art, sounds and materials are blank placeholders.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Set on the first Register, so calling Start again neither rebuilds prefabs nor adds scenes
    /// twice.
    /// </summary>
    static bool registered;

    public static void Register() {
        if (registered) return;
        registered = true;
        // Prefabs come first because the level loop below loads the GameConstructor prefab that
        // they register.
        Engine.Build(Prefabs);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Garage", Garage);
        // Loading holds nothing but its LoadingScript.
        Engine.AddScene("Loading", () => Add<LoadingScript>("Loading", null));
        // Each level name gets the same Drive layout.
        foreach (string level in Resources.Load<GameObject>("GameConstructor").GetComponent<GameConstructor>().sceneNames) {
            Engine.AddScene(level, Drive);
        }
    }

    /// <summary>
    /// With a null parent the object is a root. SetParent with false keeps the local transform, so
    /// the position set next is an offset from the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T Add<T>(string name, GameObject parent) where T : Component {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A sized renderer with a fresh blank material unless one is passed in; Car passes its paint
    /// so that Body shows CarPaint.
    /// </summary>
    static MeshRenderer Mesh(string name, GameObject parent, Vector3 size, Material material = null) {
        MeshRenderer renderer = Add<MeshRenderer>(name, parent);
        renderer.size = size;
        renderer.sharedMaterial = material ?? new Material();
        return renderer;
    }

    /// <summary>
    /// Registers the object under name in Resources and returns it, so the call can nest inside an
    /// assignment.
    /// </summary>
    static GameObject Prefab(string name, GameObject prefab) {
        Resources.Add(name, prefab);
        return prefab;
    }

    static void Prefabs() {
        GameObject constructorObject = Obj("GameConstructor");
        GameConstructor constructor = constructorObject.AddComponent<GameConstructor>();
        // A single player car, so index 0 is the only valid car selection.
        constructor.playerCars = new[] { Car() };
        // Three tires, each just a blank texture with a name.
        constructor.tires = new[] { "Street", "Sport", "Offroad" }.Select(n => new Tire { texture = new Texture { name = n } }).ToArray();
        constructor.tirePrefabL = Prefab("TireL", Mesh("TireL", null, new Vector3(0.3f, 0.7f, 0.7f)).gameObject);
        constructor.tirePrefabR = Prefab("TireR", Mesh("TireR", null, new Vector3(0.3f, 0.7f, 0.7f)).gameObject);
        constructor.carColors = new[] { Color.white, Color.red, Color.blue, Color.black };
        constructor.sceneNames = new[] { "Level1", "Level2", "Level3" };
        constructor.bushes = new[] { Prefab("Bush", Mesh("Bush", null, Vector3.one).gameObject) };
        constructor.trees = new[] { Prefab("Tree", Mesh("Tree", null, new Vector3(1, 4, 1)).gameObject) };
        constructor.menuMusic = new AudioClip { name = "MenuMusic" };
        constructor.gameMusic = new[] { new AudioClip { name = "DriveMusic1" }, new AudioClip { name = "DriveMusic2" } };
        constructor.facebookUrl = "https://facebook.com/";
        constructor.twitterUrl = "https://twitter.com/";
        // The constructor object itself becomes the prefab that GameConstructor.Instance
        // instantiates through its Prefab attribute.
        Prefab("GameConstructor", constructorObject);

        Prefab("TrafficCar", Mesh("TrafficCar", null, new Vector3(1.8f, 1.4f, 4)).gameObject);

        // LevelItem: UnlockPart holds the level number text and LockPart is empty; the Garage's
        // LevelsManager loads this prefab.
        GameObject levelItem = Obj("LevelItem");
        levelItem.AddComponent<LevelItemPrefab>();
        levelItem.AddComponent<AnimatedButton>();
        Add<Text>("LevelNumberText", Obj("UnlockPart", levelItem));
        Obj("LockPart", levelItem);
        Prefab("LevelItem", levelItem);

        GameObject popups = Obj("PopupManager");
        PopupManager manager = popups.AddComponent<PopupManager>();
        // Children use the "path:Component" form that Popup parses; a shared prefix such as
        // BuyButton reuses one object, so TextBuyButton sits under the button.
        manager.buyPopup = Popup("BuyPopup", "HeadlineText:Text", "InfoText:Text", "BuyButton:AnimatedButton", "BuyButton/TextBuyButton:Text", "CloseButton:Button");
        manager.freeMoneyPopup = Popup("FreeMoneyPopup", "Buttons/FacebookButton:AnimatedButton", "Buttons/TwitterButton:AnimatedButton", "Buttons/VideoButton:AnimatedButton", "CloseButton:Button");
        manager.addingMoneySuccessPopup = Popup("AddingMoneySuccessPopup", "InfoText:Text", "CloseButton:Button");
        manager.needMoneyPopup = Popup("NeedMoneyPopup", "InfoText:Text", "WatchVideo:AnimatedButton", "CloseButton:Button");
        manager.failedVideoLoadPopup = Popup("FailedVideoLoadPopup", "CloseButton:Button");
        // Settings adds the control-type group and the push toggle to the popup object that Popup
        // returns.
        manager.settingsPopup = Settings(Popup("SettingsPopup", "CloseButton:Button"));
        manager.startGamePopup = Popup("StartGamePopup", "Headline/Text:Text", "PlayButton:AnimatedButton", "CloseButton:Button");
        manager.winGamePopup = Popup("WinGamePopup", "Level/LevelText:Text", "ScoreText/AmountText:Text", "BottomButtons/GarageButton:AnimatedButton", "BottomButtons/RepeatButton:AnimatedButton");
        manager.pauseGamePopup = Popup("PauseGamePopup", "BottomButtons/GarageButton:AnimatedButton", "BottomButtons/SettingsButton:AnimatedButton", "BottomButtons/RepeatButton:AnimatedButton", "CloseButtons:Button");
        manager.settingsInGamePopup = Settings(Popup("SettingsInGamePopup", "CloseButton:Button", "SaveButton:AnimatedButton"));
        Prefab("PopupManager", popups);
    }

    /// <summary>
    /// A popup prefab with children given as "path:Component"; each of its buttons closes it.
    /// </summary>
    static GameObject Popup(string name, params string[] children) {
        GameObject popup = Obj(name);
        Popup script = popup.AddComponent<Popup>();
        foreach (string child in children) {
            string[] parts = child.Split(':');
            GameObject g = popup;
            foreach (string part in parts[0].Split('/')) {
                // Each step reuses an existing child of that name or creates one, so
                // "Buttons/FacebookButton" and "Buttons/TwitterButton" share one Buttons object.
                g = g.transform.Find(part) != null ? g.transform.Find(part).gameObject : Obj(part, g);
            }
            // Only Text and Button are matched by name, and any other suffix becomes an
            // AnimatedButton. Both button kinds then get script.Close, so each button in the popup
            // closes it.
            Component component = g.AddComponent(parts[1] == "Text" ? typeof(Text) : parts[1] == "Button" ? typeof(Button) : typeof(AnimatedButton));
            (component as Button)?.onClick.AddListener(script.Close);
            (component as AnimatedButton)?.onClick.AddListener(script.Close);
        }
        return Prefab(name, popup);
    }

    /// <summary>
    /// ControlTypeManager's toggle group and PushNotificationManager's toggle.
    /// </summary>
    static GameObject Settings(GameObject popup) {
        GameObject control = Obj("ControlType", popup);
        ToggleGroup group = control.AddComponent<ToggleGroup>();
        ControlTypeManager controlType = control.AddComponent<ControlTypeManager>();
        // Both control toggles share the group, and turning one on calls SwitchControl with that
        // toggle's own object.
        foreach (string name in new[] { "ControlTouchButton", "ControlTiltButton" }) {
            Toggle toggle = Add<Toggle>(name, control);
            toggle.group = group;
            // Only a change to on acts, so the toggle the group turns off does not switch control
            // again.
            toggle.onValueChanged.AddListener(on => { if (on) controlType.SwitchControl(toggle.gameObject); });
        }
        Toggle push = Add<Toggle>("PushNotification", popup);
        PushNotificationManager pushManager = push.gameObject.AddComponent<PushNotificationManager>();
        // Any value change, on or off, calls SwitchPushNotificationEnabled, and the new value is
        // not passed.
        push.onValueChanged.AddListener(on => pushManager.SwitchPushNotificationEnabled());
        return popup;
    }

    static GameObject Car() {
        Material paint = new Material { name = "CarPaint" };
        GameObject car = Obj("Car");
        // The position is set after Mesh because Mesh places its object at the parent's origin.
        Mesh("Body", car, new Vector3(1.8f, 1, 4), paint).transform.localPosition = new Vector3(0, 0.8f, 0);
        GameObject wheels = Obj("Wheels", car);
        foreach (string wheel in new[] { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" }) {
            // The wheel name picks the corner: character 7 (L or R) sets x to ±0.8 and character 6
            // (F or R) sets z to ±1.3; e.g. Wheel_FL sits at (-0.8, 0.35, 1.3).
            GameObject holder = Obj(wheel, wheels, wheel[7] == 'L' ? -0.8f : 0.8f, 0.35f, wheel[6] == 'F' ? 1.3f : -1.3f);
            Mesh("Tire", holder, new Vector3(0.3f, 0.7f, 0.7f));
        }
        CarCustomizable customizable = car.AddComponent<CarCustomizable>();
        customizable.mainMaterial = paint;
        customizable.locked = false;
        // Hood and Spoiler each get a default and an upgraded child, and Part leaves only the
        // default active.
        customizable.parts = new[] { Part(car, "Hood", CarCustomizationPartTypes.Hood), Part(car, "Spoiler", CarCustomizationPartTypes.Spoiler) };
        // Added disabled, so Show lists "RCCCarControllerV2 off" until something enables it.
        car.AddComponent<RCCCarControllerV2>().enabled = false;
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<PlayerCar>();
        // Registered as "Car" and also returned into playerCars.
        return Prefab("Car", car);
    }

    static CarCustomizablePart Part(GameObject car, string name, CarCustomizationPartTypes type) {
        GameObject upgraded = Obj(name + "_Upgraded", car);
        upgraded.SetActive(false);
        // Because the upgraded child is hidden, Show lists only Name_Default, as Show skips
        // inactive objects.
        return new CarCustomizablePart { type = type, defaultGameObject = Obj(name + "_Default", car), upgradedGameObject = upgraded };
    }

    static GameObject Canvas() {
        // Each scene gets a new root Canvas, and its UI controls go under it.
        return Add<Canvas>("Canvas", null).gameObject;
    }

    /// <summary>
    /// One Music object per scene, carrying an AudioSource and a BackgroundMusicManager.
    /// </summary>
    static void Music() {
        GameObject music = Obj("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<BackgroundMusicManager>();
    }

    static void Menu() {
        Add<Camera>("Camera", null);
        Music();
        MenuScript menu = Add<MenuScript>("Menu", null);
        GameObject canvas = Canvas();
        // Start and Quit go straight to MenuScript. Settings goes through the PopupManager
        // singleton, which is instantiated from its prefab on first use if none is live.
        Add<Button>("StartButton", canvas).onClick.AddListener(menu.StartGame);
        Add<Button>("SettingsButton", canvas).onClick.AddListener(() => SingletonPrefab<PopupManager>.Instance.OpenSettingsPopup());
        Add<Button>("QuitButton", canvas).onClick.AddListener(menu.QuitGame);
    }

    /// <summary>
    /// The selected car stands on the platform with its saved customisation.
    /// </summary>
    static void Garage() {
        GameObject camera = Obj("Camera", null, 0, 2, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseOrbit>();
        GarageCameraManager cameraManager = camera.AddComponent<GarageCameraManager>();
        // Disabled from the start, so Show lists it as off even though its positions are set.
        cameraManager.enabled = false;
        GameObject views = Obj("CameraViews");
        // One camera view each for Hood, Spoiler and Side, as children of CameraViews at fixed
        // local points.
        cameraManager.garageCameraPositions = new List<GarageCameraPosition> {
            new GarageCameraPosition { type = CarCustomizationPartTypes.Hood, position = Obj("Hood", views, 0, 1.2f, 1.5f).transform },
            new GarageCameraPosition { type = CarCustomizationPartTypes.Spoiler, position = Obj("Spoiler", views, 0, 1.4f, -2).transform },
            new GarageCameraPosition { type = CarCustomizationPartTypes.Side, position = Obj("Side", views, 2, 0.8f, 0).transform }
        };
        Music();

        GameObject canvas = Canvas();
        GameObject garage = Obj("Garage");
        garage.AddComponent<GarageManager>();
        // ScoreManager is given the canvas ScoreText as its player score display.
        garage.AddComponent<ScoreManager>().playerScore = Add<Text>("ScoreText", canvas);
        LevelsManager levels = garage.AddComponent<LevelsManager>();
        levels.levelContainer = Obj("Levels", canvas);
        // This is the LevelItem prefab that Prefabs registered, so Register has to run before this
        // scene is built.
        levels.levelPrefab = Resources.Load<GameObject>("LevelItem");
        Add<Button>("FreeMoneyButton", canvas).onClick.AddListener(() => SingletonPrefab<PopupManager>.Instance.OpenFreeMoneyPopup());

        // The saved selection picks the car; with nothing saved it is 0, the only entry in
        // playerCars.
        int index = PlayerPrefsX.GetInt("playerSelectedCar", 0);
        GameObject car = Object.Instantiate(GameConstructor.Instance.playerCars[index]);
        // Renamed so its path is plain "Car" rather than the clone name that Instantiate gives.
        car.name = "Car";
        // Applies the saved customisation for that index; with nothing saved, the prefab state
        // stays.
        PlayerCarsManager.ApplyPartToCar(car.GetComponent<CarCustomizable>(), PlayerCarsManager.Instance.LoadInfoCar(), index);
        car.GetComponent<CarCustomizable>().UpdateCarVerticalPositionInGarage();
        // Reading Instance creates the PopupManager if none is live, and the fixed name gives Find
        // a plain path to it.
        SingletonPrefab<PopupManager>.Instance.name = "PopupManager";
    }

    static void Drive() {
        Obj("Camera", null, 0, 3, -8).AddComponent<Camera>();
        Music();

        GameObject canvas = Canvas();
        GameplayScript gameplay = Add<GameplayScript>("Gameplay", null);
        // GameplayScript gets its buttons, panels and texts here, and each panel holds its own
        // text.
        gameplay.pauseButton = Add<Button>("PauseButton", canvas);
        gameplay.leftInputButton = Add<Button>("LeftButton", canvas);
        // The left and right buttons each carry an RCCUIController.
        gameplay.leftInputButton.gameObject.AddComponent<RCCUIController>();
        gameplay.rightInputButton = Add<Button>("RightButton", canvas);
        gameplay.rightInputButton.gameObject.AddComponent<RCCUIController>();
        gameplay.timePanel = Obj("TimePanel", canvas);
        gameplay.timeAmount = Add<Text>("TimeText", gameplay.timePanel);
        gameplay.speedPanel = Obj("SpeedPanel", canvas);
        gameplay.speedAmount = Add<Text>("SpeedText", gameplay.speedPanel);
        gameplay.scorePanel = Obj("ScorePanel", canvas);
        gameplay.scoreAmount = Add<Text>("ScoreText", gameplay.scorePanel);
        gameplay.comboPanel = Obj("ComboPanel", canvas);
        gameplay.comboAmount = Add<Text>("ComboText", gameplay.comboPanel);

        // The same geometry is built for every level name: a road 8 wide and ground 60 wide, both
        // 50 long.
        GameObject level = Obj("Level3");
        GameObject road = Obj("Road", level);
        road.AddComponent<MeshCollider>().size = new Vector3(8, 0.1f, 50);
        Obj("Ground_1", level).AddComponent<MeshCollider>().size = new Vector3(60, 0.1f, 50);
        // The generator gets the road object built above.
        Add<LevelGeneratorScript>("Generator", null).road = road;

        GameObject traffic = Obj("Traffic");
        // Traffic comes from the TrafficCar prefab. The emitter parents new cars to itself, which
        // is where the Destructor looks for them.
        Add<EmitterCarTraffic>("Emitter", traffic).trafficCars = new[] { Resources.Load<GameObject>("TrafficCar") };
        Add<DestructorCarTraffic>("Destructor", traffic);
    }
}
