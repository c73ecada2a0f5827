// The game's one scene, built in code as the Unity scene and prefabs would hold it: every script on its
// object with its references wired, art and sounds as blank placeholders, the animation events attached.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates every object with new GameObject or Engine.Prefab and sets its fields directly instead
/// of loading assets; Session passes Build to Engine.LoadScene.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Objects made in early sections are reused by later ones: the tap and splash particles go to
    /// every bug, lookAt to the iris and bone, weapon and points to the game screen, and dev to the
    /// mechanics controls at the end. A section must therefore stay below the sections that create
    /// what it uses.
    /// </summary>
    public static void Build()
    {
        // particles, lives, trails and texts that the game clones
        var tapParticle = Pooled("TapParticle");
        var splashParticle = Pooled("SplashParticle");
        var bloodParticle = Pooled("BloodParticle");
        // CreamTrail gets a length limit of 5 and adds 1 cream per kill. ChocolateTrail gets 7 and
        // 1.5. Both splash the same blood particle.
        var creamTrail = Trail("CreamTrail", bloodParticle, 5, 1);
        var chocolateTrail = Trail("ChocolateTrail", bloodParticle, 7, 1.5f);
        // Given to GameUI as lifeImagePrefab. Its Image is where Session.Screen reads each heart's
        // sprite name.
        var lifeImage = Engine.Prefab("Heart");
        lifeImage.AddComponent<RectTransform>();
        lifeImage.AddComponent<Image>();

        // managers
        var game = new GameObject("Game");
        // Kept so the mechanics sliders and toggles at the end of Build can start from its values.
        var dev = game.AddComponent<DevSettings>();
        // A fresh WaveBalanceSO instance, so balance uses that type's default field values.
        game.AddComponent<BalanceManager>().balanceSettings = ScriptableObject.CreateInstance<WaveBalanceSO>();
        game.AddComponent<EventsController>();
        game.AddComponent<FirebaseController>();
        game.AddComponent<Invoker>();
        game.AddComponent<TimeManager>();
        game.AddComponent<AdMobConfiguration>();
        game.AddComponent<BuildConfiguration>();
        game.AddComponent<AdMobController>();
        game.AddComponent<AppLovinController>();
        game.AddComponent<GPGSController>();
        game.AddComponent<GameplayController>();
        // The sound and points managers are kept so the menu and game screen below can hand them
        // their images, sources and text prefabs.
        var sound = game.AddComponent<SoundManager>();
        var points = game.AddComponent<PointsController>();
        game.AddComponent<BonusManager>();
        game.AddComponent<DropsManager>();
        // Kept to receive the starting wave list further down.
        var waves = game.AddComponent<WaveController>();
        game.AddComponent<CreamManager>();
        game.AddComponent<TouchInput>();
        var acc = game.AddComponent<AccJoystick>();
        // Session.Screen reports this node's position as the tilt.
        acc.accVisualizer = Node("AccVisualizer").transform;
        // Both axes get the same range, from -2 to 2.
        acc.horizontalBoundries = acc.verticalBoundries = new Vector2(-2, 2);
        var weapon = game.AddComponent<WeaponVisuals>();

        // The MainCamera tag lets Camera.main find this camera. Session.ToScreen depends on that
        // to turn world points into touch positions.
        var cameraGo = Node("Main Camera");
        cameraGo.tag = "MainCamera";
        // Placed 20 units back on z from the eye, which sits at the origin.
        cameraGo.transform.position = new Vector3(0, 0, -20);
        var cameraControl = cameraGo.AddComponent<CameraController>();
        cameraControl.camera = cameraGo.AddComponent<Camera>();
        // Both fields hold one shared linear curve object running from (0,0) to (1,1).
        cameraControl.zoomOutFieldOfView = cameraControl.menuZoomOutCurve = AnimationCurve.Linear(0, 0, 1, 1);

        // the eye at the origin, its looks and the point it looks at
        var lookAt = Node("LookAtPoint");
        // The eye's look target starts 10 units out on z. The iris and the bone both follow this
        // transform.
        lookAt.transform.position = new Vector3(0, 0, 10);
        lookAt.AddComponent<EyeLookAtPoint>();
        var eye = Node("Eye");
        eye.AddComponent<EyeIris>();
        // A trigger circle of radius 0.8 on the eye itself.
        Collider(eye, 0.8f);
        eye.AddComponent<EyeMovement>();
        var looks = eye.AddComponent<EyeVisuals>();
        looks.eyeInsideRenderer = Node("Inside", eye.transform).AddComponent<MeshRenderer>();
        looks.eyeOutsideRenderer = Node("Outside", eye.transform).AddComponent<MeshRenderer>();
        var iris = Node("Iris", eye.transform);
        looks.irisRenderer = iris.AddComponent<MeshRenderer>();
        iris.AddComponent<EyeLookAt>().lookAtGO = lookAt.transform;
        var skin = Node("Skin", eye.transform);
        looks.skinRenderer = skin.AddComponent<SkinnedMeshRenderer>();
        // The cast gives EyeBoneController the same SkinnedMeshRenderer that was just stored in
        // looks.skinRenderer. Session later reads blend shape 0 from it as the lid.
        skin.AddComponent<EyeBoneController>().smr = (SkinnedMeshRenderer)looks.skinRenderer;
        var veins = Node("Veins", eye.transform);
        veins.AddComponent<Animator>();
        veins.AddComponent<EyeVeins>();
        var contour = Node("Contour", eye.transform);
        contour.AddComponent<EyeContour>();
        // The contour is a child at local origin, so its radius-1.5 trigger is concentric with the
        // eye's 0.8 one and lies outside it.
        Collider(contour, 1.5f);
        var bone = Node("Bone", eye.transform);
        bone.AddComponent<EyeBone>().followObject = lookAt.transform;

        var spotlightGo = Node("Spotlight");
        // The starting scale of 3 falls inside the minimum of 2 and maximum of 6 set below.
        spotlightGo.transform.localScale = new Vector3(3, 3, 1);
        var spotlight = spotlightGo.AddComponent<SpotlightController>();
        spotlight.blackoutLinear = Node("BlackoutLinear", spotlightGo.transform);
        spotlight.blackoutStep = Node("BlackoutStep", spotlightGo.transform);
        spotlight.masks = new List<SpriteRenderer> { Node("Mask", spotlightGo.transform).AddComponent<SpriteRenderer>() };
        spotlight.scaleChangePossible = true;
        spotlight.spotlightMinimumScale = 2;
        spotlight.spotlightMaximumScale = 6;
        spotlight.normal = Color.white;
        spotlight.red = Color.red;

        var lights = Node("Lights");
        // LightManager's dirLight is the Light on the same object.
        lights.AddComponent<LightManager>().dirLight = lights.AddComponent<Light>();
        Node("LifeLost", lights.transform).AddComponent<Animator>();

        // bugs come from the spawner's circle into the container
        var generator = Node("Spawner").AddComponent<EnemiesGenerator>();
        generator.bugContainer = Node("Bugs").transform;
        // The arguments after the name are points then velocity: Ant scores 10 at speed 10, Ant2
        // 15 at 12. Both are tagged "Enemy" by Ant.
        generator.AntEnemyPrefab = Ant<Ant>("Ant", 10, 10, tapParticle, splashParticle);
        generator.Ant2EnemyPrefab = Ant<Ant>("Ant2", 15, 12, tapParticle, splashParticle);
        // Built through Ant<Centipide>, so it first gets the ant defaults. The lines below then
        // widen the group from 2–4 to 6–9 and tighten spacing from 0.5 to 0.35.
        var centipede = Ant<Centipide>("Centipede", 5, 14, tapParticle, splashParticle);
        centipede.AntsInGroup = new RangeInt { Min = 6, Max = 9 };
        centipede.DistanceBetweenAnts = 0.35f;
        centipede.WalkAnimDelay = 0.05f;
        generator.CentipideEnemyPrefab = centipede;
        generator.SpiderEnemyPrefab = Spider("Spider", 20, 30, tapParticle, splashParticle);
        generator.Spider2EnemyPrefab = Spider("Spider2", 30, 40, tapParticle, splashParticle);
        // bees and fireflies fly across and are not the eye's enemies
        var bee = Bug<Bee>("Bee", "Bee", 0, 20, tapParticle, splashParticle);
        bee.Amplitude = 0.5f;
        bee.Frequency = 3;
        generator.BeeEnemyPrefab = bee;
        var firefly = Bug<Firefly>("Firefly", "Firefly", 0, 15, tapParticle, splashParticle);
        firefly.Amplitude = 0.5f;
        firefly.Frequency = 3;
        generator.FireflyEnemyPrefab = firefly;
        // Each Stage is (type, quantity, stageDelay). For example, the second wave sends 2 spiders
        // at delay 0 and then 3 Ant2 at delay 2.
        waves.startWaves = new List<Wave>
        {
            Wave(Stage(EnemyType.Ant, 3, 0)),
            Wave(Stage(EnemyType.Spider, 2, 0), Stage(EnemyType.Ant2, 3, 2)),
            Wave(Stage(EnemyType.Ant, 4, 0), Stage(EnemyType.Spider2, 1, 1), Stage(EnemyType.Firefly, 1, 2)),
            Wave(Stage(EnemyType.Centipede, 7, 0), Stage(EnemyType.Bee, 1, 1), Stage(EnemyType.Ant2, 3, 3)),
        };

        // the game's screen
        var gameUiGo = Panel("GameUI");
        var gameUi = gameUiGo.AddComponent<GameUI>();
        // The cream wall image is also the weapon's main image. Session reads its fillAmount as
        // the cream gauge and its sprite name as the weapon worn.
        gameUi.WallCurrent = Picture(gameUiGo.transform, "Wall");
        weapon.weaponMainImage = gameUi.WallCurrent;
        weapon.weaponFillImage = Picture(gameUiGo.transform, "WallFill");
        gameUi.waveTextVisibleColor = Color.white;
        gameUi.waveTextUnvisibleColor = Color.clear;
        gameUi.nextWaveAnimator = UI("NextWave", gameUiGo.transform).AddComponent<Animator>();
        gameUi.lifePanel = UI("Lives", gameUiGo.transform).transform;
        gameUi.lifeImagePrefab = lifeImage;
        // Three hearts, each with a matching lost-heart sprite on the next line.
        gameUi.lifeGraphics = new[] { Art("heart"), Art("heart"), Art("heart") };
        gameUi.lifeLostGraphics = new[] { Art("lost-heart"), Art("lost-heart"), Art("lost-heart") };
        var killDrop = UI("KillDrop", gameUiGo.transform);
        gameUi.killDropsIcon = killDrop.AddComponent<Image>();
        gameUi.killDropsAnimator = killDrop.AddComponent<Animator>();
        // Created inactive, so Session treats it and its title as off screen until something
        // activates it.
        gameUi.pausePanel = UI("PausePanel", gameUiGo.transform, false);
        gameUi.pausePanelAnimator = gameUi.pausePanel.AddComponent<Animator>();
        Label(gameUi.pausePanel.transform, "Title", "PAUSED");
        // Runs after the explicit assignments because Wire skips fields that are already set. It
        // fills whatever UI fields are still null, such as killDropsLoadingImage, which
        // Session.Screen reads.
        Wire(gameUi);
        var comboPanel = UI("PointsCombo", gameUiGo.transform).GetComponent<RectTransform>();
        // The combo panel is sized to the whole screen. Session treats Animators directly under it
        // as on-screen messages.
        comboPanel.sizeDelta = new Vector2(Screen.width, Screen.height);
        points.PointsComboPanel = comboPanel;
        points.StandardPointsTextPrefab = PointsTextPrefab();
        points.ShockwavePointsTextPrefab = Engine.Prefab("MessageText");
        points.ShockwavePointsTextPrefab.AddComponent<RectTransform>();
        points.ShockwavePointsTextPrefab.AddComponent<Animator>();
        Label(points.ShockwavePointsTextPrefab.transform, "Text");
        points.ComboTextPrefab = ComboTextPrefab();
        // Eight multiplier scales, rising from 1 to 1.8.
        points.ComboMultiplierScales = new[] { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.8f };

        // the menu, with the spider to kill
        var menu = Panel("Menu");
        menu.AddComponent<Animator>();
        var menuUi = menu.AddComponent<MenuUI>();
        menuUi.spiderMenu_prefab = MenuSpider(tapParticle, splashParticle);
        Label(menu.transform, "Title", "EYE DEFENDER");
        // The start picture later gets a FadeImage that becomes the main menu's StartButton.
        var start = Picture(menu.transform, "Start");
        // The menu's coin label comes first and the shop's is added later. Both reach
        // mainMenu.coinsText only because the shop label is added before ToArray runs.
        var coins = new List<Text> { Label(menu.transform, "Coins") };
        sound.musicImage = Picture(menu.transform, "Music");
        sound.sfxImage = Picture(menu.transform, "Sfx");
        var audio = Node("Audio", game.transform);
        sound.musicAS = audio.AddComponent<AudioSource>();
        // The music and sfx AudioSources are two components on the same Audio node under Game.
        sound.sfxAS = audio.AddComponent<AudioSource>();
        sound.waveSfxs = new List<AudioClip> { new AudioClip { name = "wave1" }, new AudioClip { name = "wave2" } };
        Wire(sound);

        var shopGo = Panel("Shop");
        // At alpha 0, Visible treats the shop and everything under it as off screen even though
        // the shop is active.
        shopGo.GetComponent<CanvasGroup>().alpha = 0;
        var shop = shopGo.AddComponent<ShopUI>();
        // Eye ids run 1–3, skin ids 101–102 and weapon ids 200–201. The first item of each kind
        // costs 0. Only weapons carry a trail prefab.
        shop.EyeShopItems = new List<ShopItem> { Item(1, "Classic eye", ShopItemType.Eye, 0), Item(2, "Reptile eye", ShopItemType.Eye, 50), Item(3, "Cyborg eye", ShopItemType.Eye, 150) };
        shop.SkinShopItems = new List<ShopItem> { Item(101, "Plain skin", ShopItemType.Skin, 0), Item(102, "Gold skin", ShopItemType.Skin, 80) };
        shop.WeaponsShopItems = new List<ShopItem> { Item(200, "Cream", ShopItemType.Weapon, 0, creamTrail), Item(201, "Chocolate", ShopItemType.Weapon, 120, chocolateTrail) };
        shop.shopItemPanel_prefab = ShopItemPanelPrefab();
        var shopPanels = UI("Panels", shopGo.transform).transform;
        var tabs = UI("Tabs", shopGo.transform).transform;
        shop.shopPanels = new List<GameObject>();
        shop.shopBtnImage = new List<Image>();
        // Panels are added in Eyes, Skins, Weapons order, so in a Session path Shop/Panels/0 is
        // Eyes. Each panel starts inactive and holds a Content child with a grid layout.
        foreach (var name in new[] { "Eyes", "Skins", "Weapons" })
        {
            var panel = UI(name, shopPanels, false);
            UI("Content", panel.transform).AddComponent<GridLayoutGroup>();
            shop.shopPanels.Add(panel);
            shop.shopBtnImage.Add(Picture(tabs, name));
        }
        // The confirmation window starts inactive. Its icon and price controls are created under
        // it.
        shop.confirmationWindowGO = UI("Confirm", shopGo.transform, false);
        shop.confirmIconImage = Picture(shop.confirmationWindowGO.transform, "Icon");
        shop.confirmPrice = Label(shop.confirmationWindowGO.transform, "Price");
        coins.Add(Label(shopGo.transform, "Coins"));

        var gameOverGo = UI("GameOver");
        var gameOver = gameOverGo.AddComponent<GameOverGUI>();
        gameOver.animator = gameOverGo.AddComponent<Animator>();
        gameOverGo.AddComponent<GameOverSummaryGUI>();
        // The arguments are clip name, method and time. At time 1 of ShowGameOver the animator
        // calls ShowRewardedAdContinuePanel. ShowSummary calls SetSummary at 0.5 and then SetBest
        // at 1.
        gameOver.animator.AddEvent("ShowGameOver", "ShowRewardedAdContinuePanel", 1f);
        gameOver.animator.AddEvent("ShowSummary", "SetSummary", 0.5f);
        gameOver.animator.AddEvent("ShowSummary", "SetBest", 1f);
        // The game over panel and the four labels below start inactive.
        gameOver.gameOverPanel = Panel("Panel", gameOverGo.transform, false);
        Label(gameOver.gameOverPanel.transform, "Title", "GAME OVER");
        gameOver.pointsText = Label(gameOver.gameOverPanel.transform, "pointsText");
        gameOver.waveText = Label(gameOver.gameOverPanel.transform, "waveText");
        gameOver.bestComboText = Label(gameOver.gameOverPanel.transform, "bestComboText");
        gameOver.bestScoreText = Label(gameOver.gameOverPanel.transform, "bestScoreText");

        // The whole rewarded-ad root starts inactive. Its Continue and BonusStart panels each get
        // a CanvasGroupAnimator.
        var rewardedGo = UI("RewardedAd", null, false);
        var rewarded = rewardedGo.AddComponent<RewardedAdGUI>();
        rewarded.rewardedInfo_Continue = Panel("Continue", rewardedGo.transform).AddComponent<CanvasGroupAnimator>();
        Label(rewarded.rewardedInfo_Continue.transform, "Offer", "Watch a video to continue with full lives and a kill drop");
        rewarded.heartFill = Picture(rewarded.rewardedInfo_Continue.transform, "HeartFill");
        rewarded.heartTimer = Label(rewarded.rewardedInfo_Continue.transform, "HeartTimer");
        rewarded.rewardedInfo_BonusStart = Panel("BonusStart", rewardedGo.transform).AddComponent<CanvasGroupAnimator>();
        Label(rewarded.rewardedInfo_BonusStart.transform, "Offer", "Watch a video to start with a kill drop");
        rewarded.dropFill = Picture(rewarded.rewardedInfo_BonusStart.transform, "DropFill");
        rewarded.dropTimer = Label(rewarded.rewardedInfo_BonusStart.transform, "DropTimer");

        var tutorial = UI("Tutorial").AddComponent<TutorialsGUI>();
        // The tutorial panel starts inactive.
        tutorial.tutorialPanel = Panel("Panel", tutorial.transform, false);
        Label(tutorial.tutorialPanel.transform, "Text", "Swipe to lay cream walls, tap the bugs, spare the bees");

        var joystick = UI("Joystick");
        // The joystick is placed at the horizontal middle of the screen, 300 up.
        joystick.transform.position = new Vector3(Screen.width / 2f, 300);
        joystick.AddComponent<CircleJoystick>();

        var mainMenu = Node("MainMenu").AddComponent<MainMenuController>();
        mainMenu.MenuUIPanel = menu.GetComponent<CanvasGroup>();
        mainMenu.StartButton = start.gameObject.AddComponent<FadeImage>();
        mainMenu.JoystickObjectPanel = joystick;
        mainMenu.GameUIPanel = gameUiGo.GetComponent<CanvasGroup>();
        mainMenu.RewardedAdPanel = rewarded;
        // The shop's animator is added here, on the object whose alpha was set to 0 above.
        mainMenu.shopPanel = shopGo.AddComponent<CanvasGroupAnimator>();
        mainMenu.coinsText = coins.ToArray();

        // the developers' settings panels, a tab each
        var settings = Panel("Settings");
        var bookmarks = settings.AddComponent<BookmarksController>();
        var settingsTabs = UI("Tabs", settings.transform).transform;
        bookmarks.enabledButton = UI("Selected", settingsTabs).transform;
        bookmarks.enabledButtonText = Label(bookmarks.enabledButton, "Text");
        // Three tabs, matching the three entries of the loop below.
        bookmarks.numberOfTabs = 3;
        bookmarks.panels = new List<GameObject>();
        bookmarks.disableBookmarksBtn = new List<Button>();
        bookmarks.disableBookmarksText = new List<Text>();
        // Each panel gets its settings component, and Wire then creates that component's null UI
        // fields as named children. Each tab gets a Button and a label carrying the tab's name.
        foreach (var (name, type) in new[] { ("Mechanics", typeof(MecanicsSettings)), ("Camera", typeof(CameraSettings)), ("Eye", typeof(EyeSettings)) })
        {
            var panel = UI(name, settings.transform);
            Wire(panel.AddComponent(type));
            bookmarks.panels.Add(panel);
            var tab = UI(name, settingsTabs);
            bookmarks.disableBookmarksBtn.Add(tab.AddComponent<Button>());
            bookmarks.disableBookmarksText.Add(Label(tab.transform, "Text", name));
        }

        // the controls start at the values the game starts with
        var mechanics = settings.GetComponentInChildren<MecanicsSettings>();
        mechanics.creamAmountSlider.value = dev.creamAmount;
        mechanics.maxCreamAmountSlider.value = dev.maxCreamWallAmount;
        mechanics.creamChangeSlider.value = dev.creamChangePerFrame;
        mechanics.swipeAddCreamTgl.isOn = dev.swipeAddCream;
        mechanics.swipeMultSlider.value = dev.swipeMult;
        mechanics.onlyOneKillTgl.isOn = dev.onlyOneKill;
        mechanics.tapRangeSlider.value = dev.tapRange;
        mechanics.dontChangeCreamTgl.isOn = dev.tapDontChangeCream;
        mechanics.creamTapAmountSlider.value = dev.creamTapAmount;
        var cameraSettings = settings.GetComponentInChildren<CameraSettings>();
        cameraSettings.closestTgl.isOn = true;
        // The assignment chain sets all three sliders to 1.
        cameraSettings.accMulti.value = cameraSettings.shakeApml.value = cameraSettings.shakeFreq.value = 1;
    }

    static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false to SetParent keeps the new object's local transform. A null parent leaves
        // the object at the root, where Session.Find can reach it by name.
        go.transform.SetParent(parent, false);
        // The active flag is applied at creation. Objects built inactive stay hidden from Session
        // until code activates them.
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent = null, bool active = true)
    {
        var go = Node(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    static GameObject Panel(string name, Transform parent = null, bool active = true)
    {
        var go = UI(name, parent, active);
        // Session.Screen lists every visible object with a CanvasGroup as a panel, and Visible
        // checks the group's alpha.
        go.AddComponent<CanvasGroup>();
        return go;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        // The text defaults to empty, and Session.Screen skips empty texts.
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(Transform parent, string name) => UI(name, parent).AddComponent<Image>();

    /// <summary>
    /// A sprite that carries only its name, which is what Session prints for hearts and the weapon.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>Gives every empty control, text, image, sprite, sound and material field a blank one of its name.</summary>
    static void Wire(Component c)
    {
        // Only the public fields returned by GetFields are considered.
        foreach (var f in c.GetType().GetFields())
        {
            // Fields that are already set keep their value, so explicit wiring must happen before
            // Wire is called.
            if (f.GetValue(c) != null) continue;
            var t = f.FieldType;
            // Any UnityEngine.UI behaviour, such as Text, Image, Slider or Toggle, becomes a new
            // UI child named after the field. For example, a null creamAmountSlider becomes a
            // child "creamAmountSlider" with a Slider added to it.
            if (typeof(Behaviour).IsAssignableFrom(t) && t.Namespace == "UnityEngine.UI") f.SetValue(c, UI(f.Name, c.transform).AddComponent(t));
            else if (t == typeof(Sprite)) f.SetValue(c, Art(f.Name));
            else if (t == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
            else if (t == typeof(Material)) f.SetValue(c, new Material(f.Name));
        }
    }

    static void Collider(GameObject go, float radius)
    {
        // Every circle collider made here is a trigger with the given radius.
        var col = go.AddComponent<CircleCollider2D>();
        col.radius = radius;
        col.isTrigger = true;
    }

    static PooledObject Pooled(string name) => Engine.Prefab(name).AddComponent<PooledObject>();

    static GameObject Trail(string name, PooledObject blood, float lengthLimit, float creamForKill)
    {
        var go = Engine.Prefab(name);
        // The trail object is tagged "Wall".
        go.tag = "Wall";
        var trail = go.AddComponent<CreamTrail>();
        trail.line = go.AddComponent<LineRenderer>();
        trail.BloodSplashParticle = blood;
        trail.creamTrailLenghtLimit = lengthLimit;
        trail.creamAddedWhenBugKilled = creamForKill;
        var edge = go.AddComponent<EdgeCollider2D>();
        edge.isTrigger = true;
        // The edge collider starts with no points.
        edge.points = new Vector2[0];
        return go;
    }

    /// <summary>
    /// Every bug gets a trigger circle of radius 0.3 and an animated Sprite child. The tap and
    /// swipe kill particles are shared by all bugs.
    /// </summary>
    static T Bug<T>(string name, string tag, int points, float velocity, PooledObject tap, PooledObject splash) where T : Enemy
    {
        var go = Engine.Prefab(name);
        go.tag = tag;
        var bug = go.AddComponent<T>();
        bug.Points = points;
        bug.Velocity = velocity;
        bug.TapKillParticle = tap;
        bug.SwipeKillParticle = splash;
        Collider(go, 0.3f);
        Node("Sprite", go.transform).AddComponent<Animator>();
        return bug;
    }

    /// <summary>
    /// Sets the ant defaults: groups of 2–4, path offset 0.1–0.5, spacing 0.5 and frequency 2.
    /// Callers may override these afterwards, as the centipede does.
    /// </summary>
    static T Ant<T>(string name, int points, float velocity, PooledObject tap, PooledObject splash) where T : Ant
    {
        var ant = Bug<T>(name, "Enemy", points, velocity, tap, splash);
        ant.AntsInGroup = new RangeInt { Min = 2, Max = 4 };
        ant.OffsetFromPath = new RangeFloat(0.1f, 0.5f);
        ant.DistanceBetweenAnts = 0.5f;
        ant.Frequency = 2;
        return ant;
    }

    static Spider Spider(string name, int points, float velocity, PooledObject tap, PooledObject splash)
    {
        var spider = Bug<Spider>(name, "Enemy", points, velocity, tap, splash);
        // Each spider timing and step value is a range rather than a fixed number. The step angle
        // runs from -40 to 40.
        spider.AwakeTime = new RangeFloat(0.5f, 1.5f);
        spider.SpiderStepLength = new RangeFloat(0.8f, 1.5f);
        spider.SpiderStepAngle = new RangeFloat(-40, 40);
        spider.WaitTime = new RangeFloat(0.2f, 1f);
        return spider;
    }

    /// <summary>
    /// The stages array is copied into a new list for the wave.
    /// </summary>
    static Wave Wave(params Stage[] stages) => new Wave { stageEnemies = new List<Stage>(stages) };

    static Stage Stage(EnemyType type, int quantity, float delay) => new Stage { enemyType = type, quantity = quantity, stageDelay = delay };

    static GameObject MenuSpider(PooledObject tap, PooledObject splash)
    {
        var go = Engine.Prefab("MenuSpider");
        go.transform.position = new Vector3(2.5f, -2.5f, 0);
        var spider = go.AddComponent<MenuSpider>();
        spider.Velocity = 30;
        spider.WaitTime = new RangeFloat(0.5f, 1.5f);
        // The menu spider's path walks the corners of a square of side 5 centered on the origin.
        // It starts at the corner where the spider is placed.
        spider.PathPoints = new[] { new Vector3(2.5f, -2.5f), new Vector3(2.5f, 2.5f), new Vector3(-2.5f, 2.5f), new Vector3(-2.5f, -2.5f) };
        spider.TapKillParticle = tap;
        spider.SwipeKillParticle = splash;
        Collider(go, 0.5f);
        Node("Sprite", go.transform).AddComponent<Animator>();
        return go;
    }

    static PointsText PointsTextPrefab()
    {
        var go = Engine.Prefab("PointsText");
        go.AddComponent<RectTransform>();
        var text = go.AddComponent<PointsText>();
        text.pointsText = go.AddComponent<Text>();
        return text;
    }

    static ComboText ComboTextPrefab()
    {
        var go = Engine.Prefab("ComboText");
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        go.AddComponent<Animator>();
        var combo = go.AddComponent<ComboText>();
        combo.TimeToLive = 1;
        // Three combo levels, at 3, 5 and 8.
        combo.ComboLevels = new[] { 3, 5, 8 };
        var multiplier = UI("Multiplier", go.transform);
        multiplier.AddComponent<CustomTextGenerator>().text = multiplier.AddComponent<Text>();
        return combo;
    }

    static GameObject ShopItemPanelPrefab()
    {
        var go = Engine.Prefab("ShopItem");
        go.AddComponent<RectTransform>();
        var panel = go.AddComponent<ShopItemPanel>();
        panel.itemIcon = Picture(go.transform, "Icon");
        panel.PriceText = Label(go.transform, "Price");
        panel.inUseImage = UI("InUse", go.transform);
        // The in-use marker is a child object with a check-mark label.
        Label(panel.inUseImage.transform, "Text", "✓");
        return go;
    }

    /// <summary>
    /// Every asset name derives from the display name. For example, "Gold skin" gets the icon "Gold
    /// skin icon", the materials "Gold skin inside", "Gold skin outside", "Gold skin iris" and
    /// "Gold skin", and the sprites "Gold skin" and "Gold skin fill".
    /// </summary>
    static ShopItem Item(int id, string name, ShopItemType type, int price, GameObject trail = null)
    {
        var item = ScriptableObject.CreateInstance<ShopItem>();
        item.name = item.displayName = name;
        item.ID = id;
        item.itemType = type;
        item.price = price;
        item.itemIcon = Art(name + " icon");
        item.eyeInsideMaterial = new Material(name + " inside");
        item.eyeOutsiteMaterial = new Material(name + " outside");
        item.irisMaterial = new Material(name + " iris");
        item.skinMaterial = new Material(name);
        item.weaponMainSprite = Art(name);
        item.weaponFillSprite = Art(name + " fill");
        item.weaponTrail_prefab = trail;
        return item;
    }
}
