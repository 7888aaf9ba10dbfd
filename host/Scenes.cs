// The scenes Init, Home and Game and the prefabs, as the project's scene and prefab files would hold
// them: the objects, their components, the Inspector values and the named children the code looks up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UTNotifications;
using static Parts;

/// <summary>
/// Turns three scene names into builder methods; HostWorld.Start creates this object before
/// Engine.LoadScene("Init"), so the builders are registered before the first scene loads. BuildInit
/// makes the prefabs and the managers, and BuildGame reads the prefab fields those prefabs fill, so
/// Init has to be built before Game in the same world.
/// </summary>
public class Scenes
{
    /// <summary>
    /// Sets how many bullet prefabs, fire prefabs and cannon sprites are made: index i yields
    /// Bullet i, Fire i and cannon_i.
    /// </summary>
    public const int CannonCount = 5;
    /// <summary>
    /// Each theme gets one background, one launcher, four rings, two walls, four fragments and one
    /// theme sprite; with two themes, allCircles holds 8 sprites.
    /// </summary>
    public const int ThemeCount = 2;

    /// <summary>
    /// Only BuildInit reads these options, copying Release and Test into the InitController.
    /// </summary>
    readonly HostOptions options;
    // Prefabs and art, made once with the Init scene; they outlive every scene as assets do.
    GameObject circlePrefab, circleItemPrefab, explorePrefab, wallItemPrefab, stagePrefab, cannonShopPrefab;
    /// <summary>
    /// The same list instance is handed to GameSupport.allBulletPrefabs, and BuildGame takes
    /// element 0 as the game's bullet prefab.
    /// </summary>
    readonly List<Bullet> bulletPrefabs = new List<Bullet>();
    /// <summary>
    /// Handed as-is to GameSupport.allFirePrefabs and filled alongside the bullets, one entry per
    /// cannon.
    /// </summary>
    readonly List<GameObject> firePrefabs = new List<GameObject>();

    // What the Inspector's EventTriggers would call when a scroll view is dragged.
    public readonly Dictionary<ScrollRect, CannonShop> dragTargets = new Dictionary<ScrollRect, CannonShop>();

    /// <summary>
    /// Nothing is built here; each builder runs only when the Engine loads its scene.
    /// </summary>
    public Scenes(HostOptions options)
    {
        this.options = options;
        Engine.RegisterScene("Init", BuildInit);
        Engine.RegisterScene("Home", BuildHome);
        Engine.RegisterScene("Game", BuildGame);
    }

    void BuildInit()
    {
        // This must come first, because the prefab fields and the two lists given to GameSupport
        // below are filled here.
        BuildPrefabs();
        // The overlay canvas with the in-game console first, so the console sees every log line.
        BuildUISupport();

        // The flags come from the --release and --test command-line switches.
        var init = new GameObject("InitController").AddComponent<InitController>();
        init.isRelease = options.Release;
        init.isTest = options.Test;

        new GameObject("RemoteCfg").AddComponent<RemoteCfg>();
        new GameObject("FirebaseSDK").AddComponent<FirebaseSDK>();
        new GameObject("AnalyticHelper").AddComponent<AnalyticHelper>();
        new GameObject("AppsFlyerInit").AddComponent<AppsFlyerInit>();
        var configuration = new GameObject("Configuration");
        configuration.AddComponent<Configuration>();
        // GameTime rides on a persistent object, so it goes on counting in every scene.
        configuration.AddComponent<GameTime>();
        new GameObject("DataController").AddComponent<DataController>();
        new GameObject("PlayerData").AddComponent<PlayerData>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("InAppPurchaser").AddComponent<InAppPurchaser>();
        new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        var sound = new GameObject("SoundManager");
        sound.AddComponent<SoundManager>();
        sound.AddComponent<AudioPlayer>();
        new GameObject("SuperpoweredSDK").AddComponent<SuperpoweredSDK>();

        // Art is stored at fixed indexes per theme t. For theme 1 with k = 2, the ring goes to
        // allCircles[6] as ring_3, 500 by 500.
        var support = new GameObject("GameSupport").AddComponent<GameSupport>();
        support.allBackgrounds = new Sprite[ThemeCount];
        support.allLaunchers = new Sprite[ThemeCount];
        support.allCircles = new Sprite[ThemeCount * 4];
        support.allWalls = new Sprite[ThemeCount * 2];
        for (int t = 0; t < ThemeCount; t++)
        {
            support.allBackgrounds[t] = Sprite("bg_" + t, 720, 1280);
            support.allLaunchers[t] = Sprite("launcher_" + t, 160, 160);
            // The ring art's name carries its size class, which CircleItem reads.
            for (int k = 0; k < 4; k++) support.allCircles[t * 4 + k] = Sprite("ring_" + (k + 1), 300 + 100 * k, 300 + 100 * k);
            // Wall art alternates: index t*2 holds the 700-unit wall_a and t*2+1 holds the
            // 800-unit wall_b, with the same names for every theme.
            support.allWalls[t * 2] = Sprite("wall_a", 700, 700);
            support.allWalls[t * 2 + 1] = Sprite("wall_b", 800, 800);
        }
        // The lists are passed by reference, and BuildPrefabs has already filled them.
        support.allBulletPrefabs = bulletPrefabs;
        support.allFirePrefabs = firePrefabs;

        // The coin is a root node with an Image, turned into a prefab so the effect can copy it.
        var flat = new GameObject("FlatEffect").AddComponent<FlatEffect>();
        flat.goldPrefab = Node("Coin", null);
        flat.goldPrefab.AddComponent<Image>();
        Engine.MakePrefab(flat.goldPrefab);
    }

    /// <summary>
    /// Builds the overlay canvas. The host's Drawn orders the UISupport root after every other
    /// root, so anything here draws over and can cover scene controls.
    /// </summary>
    void BuildUISupport()
    {
        // Makes four 20-unit fragments per theme, named frag_theme_index, so two themes give
        // frag_0_0 through frag_1_3.
        var fragments = new List<Sprite>();
        for (int t = 0; t < ThemeCount; t++)
            for (int i = 0; i < 4; i++) fragments.Add(Sprite("frag_" + t + "_" + i, 20, 20));
        var canvas = Canvas("UISupport");
        var ui = canvas.AddComponent<UISupport>();
        // The UI atlas holds four icons, then cannon_0 to cannon_4, then theme_0 and theme_1: 11
        // sprites with the default counts.
        var uiSprites = new List<Sprite> { Sprite("boss", 150, 150), Sprite("bom", 150, 150), Sprite("icon_back", 80, 80), Sprite("icon_go_home", 80, 80) };
        for (int i = 0; i < CannonCount; i++) uiSprites.Add(Sprite("cannon_" + i, 160, 160));
        for (int i = 0; i < ThemeCount; i++) uiSprites.Add(Sprite("theme_" + i, 300, 500));
        ui.uiAtlas = Atlas(uiSprites.ToArray());
        ui.fragAtlas = Atlas(fragments.ToArray());

        // The camera is tagged MainCamera and is orthographic. Its half-height is the screen
        // height in world units: 1280 × 0.01 / 2 = 6.4, so the scaled canvas exactly fills the
        // view vertically.
        var camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.transform.SetParent(canvas.transform, false);
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = Screen.height * CanvasScale / 2;
        ui.uiCamera = camera;

        // The header sits 600 units above centre, and the gold bar is a child offset 200 to the
        // right with an icon and the gold label.
        ui.header = Node("Header", canvas.transform, 0, 600, 720, 80);
        ui.goldBar = Node("GoldBar", ui.header.transform, 200, 0, 240, 60).transform;
        Image("Icon", ui.goldBar, -80, 0, 60, 60);
        ui.lbGold = Text("Value", ui.goldBar, 40, 0);
        ui.popupParent = Node("Popups", canvas.transform, 0, 0, 720, 1280).transform;
        // The full-screen ads overlay starts inactive, so it is not drawn and blocks nothing until
        // activated.
        ui.objAdsSupport = Image("AdsOverlay", canvas.transform, 0, 0, 720, 1280).gameObject;
        ui.objAdsSupport.SetActive(false);

        // The host's click and swipe commands read EventSystem.current, so one EventSystem is
        // placed on this canvas.
        new GameObject("EventSystem", typeof(RectTransform)).AddComponent<EventSystem>().transform.SetParent(canvas.transform, false);

        // The in-game console and its toggle button, wired as the Inspector would.
        var console = Node("ConsoleIngame", canvas.transform).AddComponent<ConsoleIngame>();
        Button("BtnShowLog", canvas.transform, -320, 620).onClick.AddListener(console.ShowLog_Click);
    }

    /// <summary>
    /// Builds the Home canvas from bottom to top: the background, the HomeController and its
    /// buttons, the notification buttons, then the three popups.
    /// </summary>
    void BuildHome()
    {
        var canvas = Canvas("HomeCanvas");
        // Backgrounds are left at the Image's own size: SetScreenRect sizes them to the screen.
        Image("Background", canvas.transform).gameObject.AddComponent<SetScreenRect>().rectType = RectType.FILL;

        // RotateObject keeps the glow turning behind the play button.
        var glow = Image("Glow", canvas.transform, 0, -100, 400, 400);
        glow.gameObject.AddComponent<RotateObject>();

        var home = Node("HomeController", canvas.transform, 0, 0, 720, 1280).AddComponent<HomeController>();
        home.lbLevel = Text("LbLevel", home.transform, 0, 300);
        home.lbScore = Text("LbScore", home.transform, 0, 240);
        home.btnPlay = Button("BtnPlay", home.transform, 0, -100);
        home.btnShop = Button("BtnShop", home.transform, -200, -400);
        home.btnNoAds = Button("BtnNoAds", home.transform, 0, -400);
        home.btnGift = Button("BtnGift", home.transform, 200, -400);
        // The gift timer and ready mark are children of the gift button, so hiding the button
        // hides them too.
        home.lbGiftTimer = Text("LbGiftTimer", home.btnGift.transform, 0, -60);
        home.objGiftReady = Image("GiftReady", home.btnGift.transform, 60, 40, 30, 30).gameObject;
        home.btnSettings = Button("BtnSettings", home.transform, 300, 500);

        // The notification sample's buttons: a menu button and a button that greys its label.
        var more = Button("BtnMore", canvas.transform, -300, 500).gameObject.AddComponent<MoreButton>();
        // The menu prefab is a root node with a Popup component, made an asset so the button can
        // instantiate it.
        more.PopupPrefab = Node("NotificationMenu", null);
        more.PopupPrefab.AddComponent<Popup>();
        Engine.MakePrefab(more.PopupPrefab);
        // Two entries: Schedule calls Configuration.ScheduleNotification, and Cancel clears every
        // pending notification through the UTNotifications manager.
        more.MenuItems = new[] {
            new MoreButton.PopupMenuItem("Schedule", Configuration.ScheduleNotification),
            new MoreButton.PopupMenuItem("Cancel", () => Manager.Instance.CancelAllNotifications()),
        };
        var notify = Button("BtnNotify", canvas.transform, -300, 400);
        Text("Label", notify.transform, 0, 0, "Notify");
        notify.gameObject.AddComponent<ButtonHelper>();

        // The popups are built after the Home controls, so they come later in drawing order; while
        // one's Window is drawn, the host's Topmost refuses the buttons it covers.
        BuildCannonShop(canvas.transform);
        BuildSettings(canvas.transform);
        BuildEarnCoin(canvas.transform);
    }

    /// <summary>
    /// Fills the GameController's fields with the scene objects and with prefabs made during Init.
    /// </summary>
    void BuildGame()
    {
        var canvas = Canvas("GameCanvas");
        var game = Node("GameController", canvas.transform, 0, 0, 720, 1280).AddComponent<GameController>();
        var t = game.transform;

        // The game background uses FIT, while Home's background uses FILL.
        game.sprBackground = Image("Background", t);
        game.sprBackground.gameObject.AddComponent<SetScreenRect>().rectType = RectType.FIT;
        game.sprLauncher = Image("Launcher", t, 0, -520, 160, 160);

        // The rings turn around the bomb; walls and segments are spawned under Circles.
        var circles = Node("Circles", t, 0, 200, 800, 800).transform;
        game.circleParent = circles;
        game.wallShadow_1 = Image("WallShadow1", circles);
        game.wallShadow_2 = Image("WallShadow2", circles);
        game.objBom = Image("Bomb", circles, 0, 0, 120, 120).gameObject;
        // The bomb's collider carries the tag Pet.
        Collider(game.objBom, "Pet", 120, 120);
        game.sprBom = game.objBom.GetComponent<Image>();
        game.objFire = Image("BombFire", circles, 0, 80, 60, 60).gameObject;
        game.lbTimer = Text("LbTimer", circles, 0, 0);
        game.animatorCountTimer = game.lbTimer.gameObject.AddComponent<Animator>();
        game.parPetDie = Particles("PetDie", circles);

        game.objCannon = Image("Cannon", t, 0, -480, 100, 100).gameObject;
        // The cannon sits 40 units above the launcher and is tagged Cannon for collisions.
        Collider(game.objCannon, "Cannon", 100, 100);
        game.sprCannon = game.objCannon.GetComponent<Image>();
        game.parCannonDie = Particles("CannonDie", t);
        // FireParent and BulletStartPos share y = -380; the fire-cannon start point is 80 units
        // higher, at -300.
        game.parFireParent = Node("FireParent", t, 0, -380).transform;
        game.parFireEffect = Particles("Fire", game.parFireParent);

        // Bullets fly in the canvas' own space; the collector above the rings takes the misses.
        game.bulletParent = Node("Bullets", t).transform;
        game.bulletStartPos = Node("BulletStartPos", t, 0, -380).transform;
        game.bulletFireCannonStartPos = Node("BulletFireCannonStartPos", t, 0, -300).transform;
        // The collector is centred at y = 660 with a height of 40, so it spans 640 to 680, just
        // above the top edge of the 1280-unit area. Its width of 2000 catches misses at any angle.
        Collider(Node("Collector", t, 0, 660, 2000, 40), "Collector", 2000, 40);

        // The prefab fields hold GameObjects, so the components are fetched here; they are only
        // set once BuildInit has run BuildPrefabs.
        game.circlePrefab = circlePrefab.GetComponent<Circle>();
        game.circleItemPrefab = circleItemPrefab.GetComponent<CircleItem>();
        game.circleExplorePrefab = explorePrefab.GetComponent<CircleItemExplore>();
        game.wallItemPrefab = wallItemPrefab.GetComponent<WallItem>();
        // The game starts with Bullet0, the first cannon's bullet.
        game.bulletPrefab = bulletPrefabs[0];

        game.lbScore = Text("LbScore", t, 0, 560);
        game.btnHome = Button("BtnHome", t, -300, 600);
        game.btnNextStage = Button("BtnNextStage", t, 300, 600);
        game.colorDisable = Color.gray;
        game.colorEnable = Color.yellow;

        // The stage bar has a 400-wide filled image, level labels at ±240, and a marker parent for
        // copies of the stage prefab; imgStages starts as an empty list.
        game.objStages = Node("Stages", t, 0, 480, 500, 40);
        game.sprFill = Image("Fill", game.objStages.transform, 0, 0, 400, 20);
        game.sprFill.type = UnityEngine.UI.Image.Type.Filled;
        game.lbCurrLevel = Text("LbCurrLevel", game.objStages.transform, -240, 0);
        game.lbNextLevel = Text("LbNextLevel", game.objStages.transform, 240, 0);
        game.tranStages = Node("StageMarkers", game.objStages.transform).transform;
        game.imgStagePrefab = stagePrefab;
        game.imgStages = new List<Image>();
        game.objBonus = Image("Bonus", t, 0, 420, 60, 60).gameObject;

        // Both win effects run for 2 seconds, twice the default particle duration.
        game.winAnimation1 = Particles("WinAnimation1", t, 2f);
        game.winAnimation2 = Particles("WinAnimation2", t, 2f);

        // These popups are built after the game controls so that they draw over them.
        BuildEndLevel(canvas.transform);
        BuildContinuePlay(canvas.transform);
        BuildUnlockItem(canvas.transform);
        BuildCannonShop(canvas.transform);
    }

    /// <summary>
    /// Builds the shop popup. The four purchase buttons and the SELECTED label all sit at (0,
    /// -340), in the same spot.
    /// </summary>
    void BuildCannonShop(Transform parent)
    {
        var shop = Popup<CannonShop>("CannonShop", parent, true);
        var w = shop.transform.Find("Window");
        shop.btnBuyGold = ValueButton("BtnBuyGold", w, 0, -340);
        shop.btnBuyAds = Button("BtnBuyAds", w, 0, -340);
        shop.btnBuyFree = Button("BtnBuyFree", w, 0, -340);
        shop.btnSelect = Button("BtnSelect", w, 0, -340);
        shop.lbSelected = Text("LbSelected", w, 0, -340, "SELECTED");
        shop.tranCircle = Node("Circle", w, 0, 20).transform;
        // The 720 by 400 scroll view scrolls only horizontally, and its content starts at the same
        // size.
        var scrollGo = Node("Scroll", w, 0, 20, 720, 400);
        shop.scroll = scrollGo.AddComponent<ScrollRect>();
        shop.content = (RectTransform)Node("Content", scrollGo.transform, 0, 0, 720, 400).transform;
        shop.scroll.content = shop.content;
        shop.scroll.horizontal = true;
        shop.scroll.vertical = false;
        shop.cannonShopPrefab = cannonShopPrefab.GetComponent<CannonShopObject>();
        // Program.Swipe looks this scroll view up here and calls StartDrag and EndDrag around the
        // drag. Each build of a shop adds its own scroll view.
        dragTargets[shop.scroll] = shop;
    }

    void BuildSettings(Transform parent)
    {
        // Its own BtnCloseSub closes it (and brings the gold bar back); no common BtnClose.
        var settings = Popup<Settings>("Settings", parent, false);
        var w = settings.transform.Find("Window");
        // The host's slide and toggle commands find these controls by their object names.
        settings.sliderSound = Node("SliderSound", w, 0, 200).AddComponent<Slider>();
        settings.sliderMusic = Node("SliderMusic", w, 0, 100).AddComponent<Slider>();
        settings.sliderVibrate = Node("SliderVibrate", w, 0, 0).AddComponent<Slider>();
        settings.godMode = Node("GodMode", w, 0, -100).AddComponent<Toggle>();
        settings.btnPolicy = Button("BtnPolicy", w, 0, -200);
        settings.btnCloseSub = Button("BtnCloseSub", w, 0, -300);
        settings.lbVersion = Text("LbVersion", w, 0, -360);
    }

    void BuildEarnCoin(Transform parent)
    {
        var earn = Popup<EarnCoin>("EarnCoin", parent, false);
        var w = earn.transform.Find("Window");
        earn.lbGold = Text("LbGold", w, 0, 100);
        earn.sprBigGold = Image("BigGold", w, 0, 200, 120, 120);
        // BtnX2Gold and BtnClaim sit side by side at ±120, while BtnClaimSolo takes the centre of
        // the same row.
        earn.btnX2Gold = Button("BtnX2Gold", w, -120, -200);
        earn.btnClaim = Button("BtnClaim", w, 120, -200);
        earn.btnClaimSolo = Button("BtnClaimSolo", w, 0, -200);
        earn.btnHome = Button("BtnHome", w, 0, -320);
    }

    void BuildEndLevel(Transform parent)
    {
        // The Win and Lose groups both fill the 600 by 800 window. BtnBuyCannon, BtnMoreGold and
        // BtnNoAds share the spot (0, -100) inside Lose.
        var end = Popup<EndLevel>("EndLevel", parent, false);
        var w = end.transform.Find("Window");
        end.objWin = Node("Win", w, 0, 0, 600, 800);
        end.lbWinLevel = Text("LbWinLevel", end.objWin.transform, 0, 200);
        end.lbWinGold = Text("LbWinGold", end.objWin.transform, 0, 100);
        end.btnNextLevel = Button("BtnNextLevel", end.objWin.transform, 0, -200);
        end.objLose = Node("Lose", w, 0, 0, 600, 800);
        var lose = end.objLose.transform;
        end.lbLevel = Text("LbLevel", lose, 0, 300);
        end.lbScore = Text("LbScore", lose, 0, 240);
        end.lbBestScoreLose = Text("LbBestScoreLose", lose, 0, 180);
        end.btnBuyCannon = Button("BtnBuyCannon", lose, 0, -100);
        end.btnMoreGold = ValueButton("BtnMoreGold", lose, 0, -100);
        end.btnNoAds = ValueButton("BtnNoAds", lose, 0, -100);
        end.btnReplay = Button("BtnReplay", lose, 0, -220);
        // The lose score and the bottom row of buttons sit directly under the window, not inside
        // Win or Lose.
        end.lbScoreLose = Text("LbScoreLose", w, 0, 120);
        end.btnShare = Button("BtnShare", w, -200, -340);
        end.btnForceNextLevel = Button("BtnForceNextLevel", w, 200, -340);
        end.btnHome = Button("BtnHome", w, 0, -340);
    }

    void BuildContinuePlay(Transform parent)
    {
        var cont = Popup<ContinuePlay>("ContinuePlay", parent, false);
        var w = cont.transform.Find("Window");
        cont.stageParent = Node("StageParent", w, 0, 300).transform;
        cont.bgFill = Image("BgFill", w, 0, 0, 200, 200);
        cont.btnContinue = Button("BtnContinue", w, 0, -200);
        cont.btnNoThanks = Button("BtnNoThanks", w, 0, -320);
        cont.lbScore = Text("LbScore", w, 0, 200);
        cont.objNormalContinue = Node("NormalContinue", w);
        // The countdown label is found only by its name, Timer, under NormalContinue; no field
        // holds it.
        Text("Timer", cont.objNormalContinue.transform);
        cont.objBonusContinue = Text("BonusContinue", w, 0, 60).gameObject;
        cont.objBomFire = Image("BomFire", w, 0, 80, 60, 60).gameObject;
    }

    void BuildUnlockItem(Transform parent)
    {
        var unlock = Popup<UnlockItem>("UnlockItem", parent, false);
        var w = unlock.transform.Find("Window");
        unlock.lbTitle = Text("LbTitle", w, 0, 300);
        unlock.objTheme = Node("Theme", w);
        unlock.sprTheme = Image("ThemeImage", unlock.objTheme.transform);
        unlock.sprCannon = Image("CannonImage", w);
        unlock.btnEquip = Button("BtnEquip", w, 0, -300);
    }

    /// <summary>
    /// Each prefab is built as a root object and then passed to Engine.MakePrefab, which makes it
    /// an asset.
    /// </summary>
    void BuildPrefabs()
    {
        circlePrefab = Node("Circle", null, 0, 0, 600, 600);
        circlePrefab.AddComponent<Circle>();
        Engine.MakePrefab(circlePrefab);

        // A ring segment: the filled mask with the ring art, and three colliders, each one level
        // under R1..R3 in Rotate, tagged Earn.
        circleItemPrefab = Node("CircleItem", null);
        circleItemPrefab.AddComponent<CircleItem>();
        // The segment's Rigidbody2D is kinematic.
        circleItemPrefab.AddComponent<Rigidbody2D>().isKinematic = true;
        var mask = Image("Mask", circleItemPrefab.transform);
        mask.type = UnityEngine.UI.Image.Type.Filled;
        Image("Circle", mask.transform);
        var rotate = Node("Rotate", circleItemPrefab.transform).transform;
        // Each collider sits at Rotate/R1/Collider, Rotate/R2/Collider or Rotate/R3/Collider, 10
        // by 10 and tagged Earn.
        foreach (var r in new[] { "R1", "R2", "R3" })
            Collider(Node("Collider", Node(r, rotate).transform), "Earn", 10, 10);
        Engine.MakePrefab(circleItemPrefab);

        explorePrefab = Particles("CircleItemExplore", null, 0.5f).gameObject;
        explorePrefab.AddComponent<CircleItemExplore>();
        Engine.MakePrefab(explorePrefab);

        // The wall copies the segment's mask layout but has one collider tagged Wall, directly
        // under Rotate with no R level.
        wallItemPrefab = Node("WallItem", null);
        wallItemPrefab.AddComponent<WallItem>();
        wallItemPrefab.AddComponent<Rigidbody2D>().isKinematic = true;
        var wallMask = Image("Mask", wallItemPrefab.transform);
        wallMask.type = UnityEngine.UI.Image.Type.Filled;
        Image("Circle", wallMask.transform);
        Collider(Node("Collider", Node("Rotate", wallItemPrefab.transform).transform), "Wall", 10, 10);
        Engine.MakePrefab(wallItemPrefab);

        stagePrefab = Image("StageMarker", null, 0, 0, 30, 30).gameObject;
        Engine.MakePrefab(stagePrefab);

        // A 250 by 250 shop slot whose 160-unit Item image is stored in sprItem.
        cannonShopPrefab = Node("CannonShopObject", null, 0, 0, 250, 250);
        cannonShopPrefab.AddComponent<CannonShopObject>().sprItem = Image("Item", cannonShopPrefab.transform, 0, 0, 160, 160);
        Engine.MakePrefab(cannonShopPrefab);

        // One bullet and one muzzle flash per cannon; the flash carries a light that fades out.
        for (int i = 0; i < CannonCount; i++)
        {
            // The bullet's box collider matches its 20 by 40 image, and its Rigidbody2D keeps its
            // default settings.
            var bullet = Image("Bullet" + i, null, 0, 0, 20, 40).gameObject;
            bullet.AddComponent<Rigidbody2D>();
            bullet.AddComponent<BoxCollider2D>().size = new Vector2(20, 40);
            bulletPrefabs.Add(bullet.AddComponent<Bullet>());
            Engine.MakePrefab(bullet);

            var fire = Particles("Fire" + i, null, 0.3f).gameObject;
            var light = Node("Light", fire.transform).AddComponent<Light>();
            light.intensity = 1f;
            light.gameObject.AddComponent<ETFXLightFade>();
            firePrefabs.Add(fire);
            Engine.MakePrefab(fire);
        }

        BuildPopupPrefabs();
    }

    /// <summary>
    /// Each popup is registered under Resources as "Prefabs/Popup/" plus its name, for example
    /// "Prefabs/Popup/RateUs".
    /// </summary>
    void BuildPopupPrefabs()
    {
        // NoticeMessage gets a close button and fades in, showing a Message label.
        var notice = PopupPrefab<NoticeMessage>("NoticeMessage", true);
        notice.animate = PopUpAnimate.FADEIN;
        Text("Message", notice.transform.Find("Window"));

        // The pause popup has no close button; BtnResume and BtnExit are its only way out.
        var pause = PopupPrefab<PauseGame>("PauseGame", false);
        Button("BtnResume", pause.transform.Find("Window"), 0, 100);
        Button("BtnExit", pause.transform.Find("Window"), 0, -100);

        var gold = PopupPrefab<NotEnoughGold>("NotEnoughGold", true);
        ValueButton("BtnMoreGold", gold.transform.Find("Window"), 0, -200);

        var update = PopupPrefab<ForceUpdate>("ForceUpdate", true);
        Button("BtnUpdate", update.transform.Find("Window"), 0, -200);

        // RateUs holds a message with the buttons BtnYes, BtnNo and DontAsk.
        var rate = PopupPrefab<RateUs>("RateUs", false);
        var w = rate.transform.Find("Window");
        Text("Message", w, 0, 200);
        Button("BtnYes", w, -150, -200);
        Button("BtnNo", w, 150, -200);
        Button("DontAsk", w, 0, -320);

        // Made assets once their children are in, so no child stays a live scene object.
        foreach (PopupUI popup in new PopupUI[] { notice, pause, gold, update, rate }) Engine.MakePrefab(popup.gameObject);
    }

    /// <summary>
    /// Unlike Popup&lt;T&gt;, this makes a root object and leaves its window active, with no
    /// windowStartPos set. It registers the object with Resources before the caller turns it into
    /// an asset.
    /// </summary>
    static T PopupPrefab<T>(string name, bool closeButton) where T : PopupUI
    {
        var go = Node(name, null, 0, 0, 720, 1280);
        Window(go, closeButton);
        var popup = go.AddComponent<T>();
        popup.hasBtnClose = closeButton;
        Resources.Register("Prefabs/Popup/" + name, go);
        return popup;
    }
}
