// Builds in code the scenes that Unity would load from scene files, with blank placeholder sprites.
using System;
using System.Reflection;
using CodeStage.AntiCheat.Examples;
using UnityEngine;
using UnityEngine.UI;
using VelmeRel;

/// <summary>
/// Scene builders keyed by name for EngineLoop, plus the button table that Program checks before
/// calling a handler.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program loads this scene first, and BuildLoader is registered under the same name.
    /// </summary>
    public const string First = "Loader";

    /// <summary>
    /// What the scenes' buttons call, as a scene file wires them: each handler with the object that
    /// shows its button. The Intro's part, which the project does not hold, and the examples scene,
    /// which no button opens, are shown by none and stay open to the start.
    /// </summary>
    public static readonly (string Handler, string ShownBy)[] Buttons =
    {
        ("Alraren.PhoneNumberRegistered", null),
        ("Alraren.IntroDone", null),
        ("Application.LoadLevel", null),
        ("MessageBox.OKButton_Click", "messageLayout"),
        ("MessageBox.YesButton_Click", "questionLayout"),
        ("MessageBox.NoButton_Click", "questionLayout"),
        ("MessageBox.CloseButton_Click", "MessageBox"),
        ("GameManager.ReadyGameWrapper", "StartPanel"),
        ("StartPanel.StoreButtonClicked", "StartPanel"),
        ("StartPanel.GiftButtonClicked", "StartPanel"),
        ("StartPanel.StarButtonClicked", "StartPanel"),
        ("StartPanel.CreditClicked", "StartPanel"),
        ("StartPanel.SubscribeClick", "subscribeButton"),
        ("StartPanel.UnsubscribeButton_Click", "unsubscribeButton"),
        ("HudManager.PauseButtonClicked", "PauseButton"),
        ("HudManager.OpenFishStoreClicked", "AllFishCountText"),
        ("HudManager.ResumeButtonPauseClicked", "PauseMenuPanel"),
        ("HudManager.ResetButtonPauseClicked", "PauseMenuPanel"),
        ("HudManager.MenuButtonPauseClicked", "PauseMenuPanel"),
        ("GameManager.ReadyAgainWrapper", "GameOverPanel"),
        ("HudManager.MenuButtonGameOverClicked", "GameOverPanel"),
        ("GameOverPanel.StoreButtonClicked", "GameOverPanel"),
        ("GameOverPanel.GiftButtonClicked", "GameOverPanel"),
        ("BirdStore.LeftButtonClicked", "BirdStore"),
        ("BirdStore.RightButtonClicked", "BirdStore"),
        ("BirdStore.BirdButtonClicked", "BirdStore"),
        ("BirdStore.CloseButton", "BirdStore"),
        ("BirdStore.OnnotenoghFishOk", "NoFishPanel"),
        ("BuyMessage.YesButtonClicked", "BuyMessage"),
        ("BuyMessage.NoButtonClicked", "BuyMessage"),
        ("FishStore.LeftButtonClicked", "FishStore"),
        ("FishStore.RightButtonClicked", "FishStore"),
        ("FishStore.BuyPackage", "FishStore"),
        ("FishStore.CloseButtonClicked", "FishStore"),
        ("GiftPanel.AdVideoButtonClicked", "GiftPanel"),
        ("GiftPanel.TelegramButtonClicked", "GiftPanel"),
        ("GiftPanel.InstagramButtonClicked", "GiftPanel"),
        ("GiftPanel.CloseButtonClicked", "GiftPanel"),
        ("SettingsPanel.CreditClicked", "SettingsPanel"),
        ("SettingsPanel.CloseButtonClicked", "SettingsPanel"),
        ("CreditPanel.CloseButtonClicked", "CreditPanel"),
        ("GeneralMessage.OkButtonPressed", "GeneralMessage"),
        ("QuitMessage.YesButtonPressed", "QuitMessage"),
        ("QuitMessage.NoButtonPressed", "QuitMessage"),
        ("DailyRewardMessage.OkButtonClicked", "DailyRewardMessage")
    };

    /// <summary>
    /// Maps each scene name to the method that builds it; the examples scene holds only a rotator.
    /// </summary>
    public static void Register()
    {
        EngineLoop.RegisterScene(First, BuildLoader);
        EngineLoop.RegisterScene("game", BuildGame);
        EngineLoop.RegisterScene("examples", () => Add<ActRotatorExample>("Rotator"));
    }

    /// <summary>
    /// Builds the first scene: Alraren with its IAP component, the MessageBox, and the Loader that
    /// reports through that box.
    /// </summary>
    static void BuildLoader()
    {
        Alraren alraren = Fill(Add<Alraren>("Alraren"));
        alraren.url = "https://apps.alraren.example/";
        // Set after Fill, so the IAP on Alraren's own object is the one used. Its paid token stays
        // empty, so the shown CharkhooneIAP answers IsUserRegistered with false and Subscribe
        // reports nothing.
        alraren.iap = alraren.gameObject.AddComponent<CharkhooneIAP>();
        // The item name that Subscribe logs or reports back.
        alraren.iap.dailySubscriptionItem = "fisherbirds_daily";

        MessageBox messageBox = Add<MessageBox>("MessageBox");
        // Set before Fill, because Fill skips fields that are already set, so the box keeps its
        // own object here instead of getting a new hidden child.
        messageBox.myGameObject = messageBox.gameObject;
        Fill(messageBox);

        Loader loader = Add<Loader>("Loader");
        // Loader is not passed to Fill, so every field it uses is set by hand here.
        loader.messageBox = messageBox;
        loader.congrats = "Your subscription is active. Thank you!";
        loader.error = "Could not reach the server to get the time.";
        loader.dailyReward = "Daily reward for {0} day(s): {1} fish";
    }

    /// <summary>
    /// Builds the play scene: each object is made before the fields that point at it are set, and
    /// Fill runs on a component only after its hand-set fields, so those are kept.
    /// </summary>
    static void BuildGame()
    {
        // CameraMovement keeps its start height 0 as the floor and TopLimit 6 as the ceiling: a
        // bird at y 8 puts the camera at 6, one at -2 puts it at 0.
        CameraMovement cameraMovement = Add<CameraMovement>("Main Camera");
        cameraMovement.gameObject.AddComponent<Camera>();
        cameraMovement.transform.position = new Vector3(0, 0, -10);
        cameraMovement.TopLimit = 6;

        // Starts hidden; Spawn shows it 0.9 above a rock. GameManager and PlatformManager share
        // this one object.
        Crocodile crocodile = Add<Crocodile>("Crocodile", null, false);
        crocodile.Offset = new Vector3(0, 0.9f);

        GameManager gameManager = Add<GameManager>("GameManager");
        // Bird ends the round once its y drops below -4; the splash is placed at that height, and
        // the rock prefabs sit just under it at -4.2 and -4.4.
        gameManager.WaterYPosition = -4;
        gameManager.BundleVersion = "1.0";
        gameManager.MyCameraMovement = cameraMovement;
        gameManager.MyCrocodile = crocodile;
        gameManager.SplashWater = Add<Animator>("SplashWater");
        gameManager.SplashWater.transform.position = new Vector3(0, -4);
        // Four birds priced 0, 500, 2000 and 10000, each a hidden prefab built by MakeBird.
        gameManager.Birds = new[]
        {
            MakeBird("Gull", "Always ready to fish.", 0),
            MakeBird("Pelican", "Eats with a big beak.", 500),
            MakeBird("Heron", "Patient and tall.", 2000),
            MakeBird("Kingfisher", "The fastest diver.", 10000)
        };

        PlatformManager platforms = Add<PlatformManager>("Platforms");
        platforms.Platforms = new[] { Movable("rock", new Vector2(2, 1), -4.2f), Movable("rock_surface", new Vector2(2, 0.6f), -4.4f) };
        // Fish worth 1, 2 and 5, each with its own colour.
        platforms.fishes = new[] { MakeFish("fish", 1, new Color(1, 0.6f, 0.2f)), MakeFish("bluefish", 2, new Color(0.2f, 0.5f, 1)), MakeFish("goldfish", 5, new Color(1, 0.85f, 0)) };
        platforms.initialPlatforms = 4;
        platforms.maxPlatforms = 8;
        // The platforms move at 2, four times the hills' 0.5.
        platforms.speed = 2;
        platforms.minGap = 1;
        platforms.maxGap = 3;
        platforms.startXPosition = 4;
        platforms.maxFish = 15;
        platforms.fishY = new Vector2(-3, 3.5f);
        platforms.MyCrocodile = crocodile;
        gameManager.MyPlatformManager = platforms;

        RocksManager rocks = Add<RocksManager>("BackRocks");
        rocks.prefabs = new[] { Movable("hill", new Vector2(3, 1.5f), 0) };
        rocks.speed = 0.5f;
        rocks.minGap = 0.5f;
        rocks.maxGap = 2;
        rocks.minY = -3.5f;
        rocks.maxY = -3;
        rocks.initialObjects = 3;
        rocks.maxObjects = 6;
        rocks.startXPosition = 5;
        // IGenerator's summary says GameManager drives a generator in each of its Rocks; these are
        // the two transforms holding PlatformManager and RocksManager.
        gameManager.Rocks = new[] { platforms.transform, rocks.transform };

        RectTransform canvas = Add<RectTransform>("Canvas");
        // Reference size of the canvas, portrait 1080 by 1920.
        canvas.sizeDelta = new Vector2(1080, 1920);

        // Panels opened later start hidden; StartPanel and the score generator are active from the
        // start.
        StartPanel startPanel = Add<StartPanel>("StartPanel", canvas);
        BirdStore birdStore = Add<BirdStore>("BirdStore", canvas, false);
        BuyMessage buyMessage = Add<BuyMessage>("BuyMessage", canvas, false);
        FishStore fishStore = Add<FishStore>("FishStore", canvas, false);
        GiftPanel giftPanel = Add<GiftPanel>("GiftPanel", canvas, false);
        GameOverPanel gameOverPanel = Add<GameOverPanel>("GameOverPanel", canvas, false);
        SettingsPanel settingsPanel = Add<SettingsPanel>("SettingsPanel", canvas, false);
        CreditPanel creditPanel = Add<CreditPanel>("CreditPanel", canvas, false);
        GeneralMessage generalMessage = Fill(Add<GeneralMessage>("GeneralMessage", canvas, false));
        QuitMessage quitMessage = Add<QuitMessage>("QuitMessage", canvas, false);
        DailyRewardMessage dailyRewardMessage = Add<DailyRewardMessage>("DailyRewardMessage", canvas, false);
        Add<Text>("Title", creditPanel.transform).text = "Credits";
        Add<Text>("Title", quitMessage.transform).text = "Quit the game?";
        Add<Text>("Title", dailyRewardMessage.transform).text = "Welcome back! 50 fish for you";

        AddedScoreGenerator addedScoreGenerator = Add<AddedScoreGenerator>("AddedScoreGenerator", canvas);
        addedScoreGenerator.InitSize = 3;
        addedScoreGenerator.MaxSize = 6;
        // The popup prefab starts hidden; its Animator names AnimationCompleted as the function
        // for the end of its clip, whose length is 1.
        Text popup = Add<Text>("AddedScore", null, false);
        popup.gameObject.AddComponent<AddedScore>();
        Animator popupAnimator = popup.gameObject.AddComponent<Animator>();
        popupAnimator.endEventFunction = "AnimationCompleted";
        popupAnimator.clipLength = 1;
        // The generator takes its prefabs as an array, here of one.
        addedScoreGenerator.AddedScorePrefab = new[] { popup.gameObject };

        HudManager hud = Add<HudManager>("Hud", canvas);
        hud.CanvasRect = canvas;
        hud.NotificationTime = 2;
        hud.StartGamePanel = startPanel.gameObject;
        hud.MyGameOverPanel = gameOverPanel;
        hud.MyQuitMessage = quitMessage;
        hud.MyDailyRewardMessage = dailyRewardMessage;
        hud.MyAddedScoreGenerator = addedScoreGenerator;
        hud.MyFishStore = fishStore;
        // The high score shows at start; the score, new-fish count and bird indicator start
        // hidden.
        hud.HighScorePanel = Make("HighScorePanel", hud.transform);
        hud.HighScoreText = Add<Text>("HighScoreText", hud.HighScorePanel.transform);
        hud.ScorePanel = Make("ScorePanel", hud.transform, false);
        hud.ScoreHudText = Add<Text>("ScoreHudText", hud.ScorePanel.transform);
        hud.NewFishCountAnimator = Add<Animator>("NewFishCount", hud.transform, false);
        hud.NewFishCountText = Add<Text>("NewFishCountText", hud.NewFishCountAnimator.transform);
        // Bird calls GameManager.ShowBirdIndicatorIcon while it is above the top of the view; the
        // Image gives the indicator something to show.
        hud.BirdIndicator = Add<RectTransform>("BirdIndicator", hud.transform, false);
        hud.BirdIndicator.gameObject.AddComponent<Image>();
        // Runs after the hand-set fields, so it fills only the rest.
        Fill(hud);

        startPanel.BirdStorePanel = birdStore;
        startPanel.MyGiftPanel = giftPanel;
        startPanel.MySettingsPanel = settingsPanel;
        // StartPanel and GameOverPanel each get a badge of their own for the count of birds the
        // fish can buy.
        startPanel.BirdCountCouldBuyText = Badge(startPanel);
        Fill(startPanel);

        // NoFishPanel sits under the canvas, not the store, hidden; Buttons lists OnnotenoghFishOk
        // as shown by it.
        birdStore.NoFishPanel = Make("NoFishPanel", canvas, false);
        Add<Text>("Title", birdStore.NoFishPanel.transform).text = "Not enough fish";
        birdStore.MyBuyMessage = buyMessage;
        birdStore.MyFishStore = fishStore;
        Fill(birdStore);
        buyMessage.MyBirdStore = birdStore;
        Fill(buyMessage);

        fishStore.WaitingMessage = Add<Image>("WaitingMessage", fishStore.transform, false);
        // Four packages indexed 0 to 3; each price and its label are set apart, and the last label
        // names no count.
        fishStore.FishPackeges = new[]
        {
            Pack(fishStore, 0, 5000, "5000"),
            Pack(fishStore, 1, 15000, "20000"),
            Pack(fishStore, 2, 30000, "50000"),
            Pack(fishStore, 3, 40000, "All birds")
        };
        Fill(fishStore);

        giftPanel.MyGeneralMessage = generalMessage;
        Fill(giftPanel);

        gameOverPanel.BirdStorePanel = birdStore;
        gameOverPanel.MyGiftPanel = giftPanel;
        gameOverPanel.BirdCountCouldBuyText = Badge(gameOverPanel);
        Fill(gameOverPanel);

        settingsPanel.MyCreditPanel = creditPanel;
        Fill(settingsPanel);
        Slider volume = Add<Slider>("VolumeSlider", settingsPanel.transform);
        // The slider is added after Fill; its handler passes the slider itself, not the new value.
        volume.onValueChanged += value => settingsPanel.ChangeVolumeValue(volume);

        // These three get no fields set here.
        Add<SplashPage>("Splash", canvas);
        Add<MyStoreManager>("MyStoreManager");
        Add<FPSDisplay>("FPSDisplay");
    }

    /// <summary>
    /// A hidden bird prefab with body, collider, Bird and BirdInfo. With FirstPosition (-1, 1) and
    /// Bird's defaults EnterDistance 3 and EnterSpeed 3, AliveAutoBird starts it at x -4 and moves
    /// it right for about one second.
    /// </summary>
    static BirdInfo MakeBird(string name, string desc, int price)
    {
        GameObject bird = Make(name, null, false);
        bird.AddComponent<SpriteRenderer>();
        bird.AddComponent<Rigidbody2D>();
        // The collider is 0.8 by 0.6; Bird's OnTriggerEnter2D looks for a Fish on whatever it
        // touches.
        bird.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.6f);
        bird.AddComponent<Bird>().FirstPosition = new Vector3(-1, 1);
        BirdInfo info = bird.AddComponent<BirdInfo>();
        info.Name = name;
        info.Desc = desc;
        info.Price = price;
        // Sprites take names built from the bird's, such as GullIcon and GullHead.
        info.IconSprite = new Sprite(name + "Icon");
        info.HeadSprite = new Sprite(name + "Head");
        return info;
    }

    /// <summary>
    /// A hidden prefab at x 0 and the given height, whose SpriteRenderer gets the given size and is
    /// handed to MovableObject.
    /// </summary>
    static GameObject Movable(string name, Vector2 size, float y)
    {
        GameObject movable = Make(name, null, false);
        movable.transform.position = new Vector3(0, y);
        SpriteRenderer renderer = movable.AddComponent<SpriteRenderer>();
        renderer.size = size;
        movable.AddComponent<MovableObject>().renderer = renderer;
        return movable;
    }

    /// <summary>
    /// Fish are movables at height 0 with a 0.6 by 0.4 collider matching the sprite size. Fish sits
    /// on the same object as the collider, which Bird's OnTriggerEnter2D needs, since it calls
    /// GetComponent on the collider it touched.
    /// </summary>
    static GameObject MakeFish(string name, int score, Color color)
    {
        GameObject prefab = Movable(name, new Vector2(0.6f, 0.4f), 0);
        Fish fish = prefab.AddComponent<Fish>();
        fish.Score = score;
        fish.MyColor = color;
        fish.Skeleton = new Sprite(name + "Skeleton");
        fish.MySpriteRenderer = prefab.GetComponent<SpriteRenderer>();
        fish.MyRigidbody2D = prefab.AddComponent<Rigidbody2D>();
        fish.MyRigidbody2D.isKinematic = true;
        fish.MyCollider = prefab.AddComponent<Collider2D>();
        fish.MyCollider.size = new Vector2(0.6f, 0.4f);
        fish.ParentFishModel = Make("Model", prefab.transform);
        fish.ParentFishModel.AddComponent<MeshRenderer>();
        return prefab;
    }

    /// <summary>
    /// Each package is a hidden child of the store, named Pack0 to Pack3, with a sprite of the same
    /// name.
    /// </summary>
    static FishPackageInfo Pack(FishStore store, int index, int price, string description)
    {
        FishPackageInfo pack = Add<FishPackageInfo>("Pack" + index, store.transform, false);
        pack.Index = index;
        pack.Price = price;
        pack.Description = description;
        pack.Image = new Sprite("Pack" + index);
        return pack;
    }

    /// <summary>The count of birds the fish can buy sits in a badge that is hidden at 0.</summary>
    static Text Badge(Component panel) => Add<Text>("BirdCountCouldBuyText", Make("Badge", panel.transform).transform);

    /// <summary>
    /// Parents before setting activity; with a null parent the object stays at the root. Prefabs
    /// and closed panels pass false and start hidden.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Makes a named object and returns the one component added to it.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Fills the component's unset engine fields with fresh child objects named after the fields,
    /// as a scene would hold them. Objects held in GameObject fields start hidden.
    /// </summary>
    static T Fill<T>(T component) where T : Component
    {
        // Looks at public fields and fills one only when it is null and its type comes from the
        // engine's assembly; value types such as Vector3 are never null, and strings fail the
        // assembly test.
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            Type type = field.FieldType;
            if (field.GetValue(component) != null || type.Assembly != typeof(GameObject).Assembly)
                continue;
            if (type == typeof(Sprite))
            {
                field.SetValue(component, new Sprite(field.Name));
            }
            else if (type == typeof(GameObject))
            {
                field.SetValue(component, Make(field.Name, component.transform, false));
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                // A field of a component type, say a Text named ScoreText, gets an active child
                // ScoreText holding a new Text; a Button field also gets an Image beside it.
                GameObject child = Make(field.Name, component.transform);
                if (type == typeof(Button))
                    child.AddComponent<Image>();
                field.SetValue(component, child.AddComponent(type));
            }
        }
        return component;
    }
}
