/*
 * Builds the whole scene in code under one inactive root, wiring each component's fields to the
 * objects it needs. It then activates the root, so every Awake runs with its fields already set.
 * Spawnable objects are made as templates under an inactive Templates holder, and the game copies
 * them later. The UI comes first because the surfboard menu image, the shop entries, the restore
 * button and the internet label are parented under objects it creates. The small helpers at the
 * end share one rule: an object given no parent goes under the root.
 */
using System;
using System.Linq;
using Com.ZenveTro.MMMFinger;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity loads it: every object under one inactive root with
/// its fields set as in the inspector, then the root is activated, so Awake sees them set.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Parent for every object that Make creates without one; Build sets it before its first Make
    /// call.
    /// </summary>
    static Transform root;

    public static void Build()
    {
        GameObject scene = new GameObject("Scene");
        // The inactive root holds back Awake on every component added below until the final
        // SetActive, so fields assigned in between are already in place.
        scene.SetActive(false);
        root = scene.transform;
        Transform templates = Make("Templates").transform;
        // Templates stay inactive in the scene. Instantiate without a parent puts each copy at the
        // top level, where it is active, because the template itself is active and only its parent
        // is not.
        templates.gameObject.SetActive(false);

        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Make("EventSystem").AddComponent<EventSystem>();

        // One collect effect, shared by every collectible and starfish.
        GameObject effect = Make("CollectEffect");
        CollectEffect collectEffect = effect.AddComponent<CollectEffect>();
        FloatingText floatingText = effect.AddComponent<FloatingText>();
        TextMeshPro floatingScore = effect.AddComponent<TextMeshPro>();
        effect.SetActive(false);

        GameController game = Make("GameController").AddComponent<GameController>();
        game.soundCollect = Sound("Collect", 0.5f);
        game.soundExplosion = Sound("Explosion", 1f);
        game.soundImpact = Sound("Impact", 0.5f);
        game.soundPlay = Sound("Music", 0f);
        game.soundDie = Sound("Die", 2f);
        game.soundSplash = Sound("Splash", 1f);
        game.soundBuy = Sound("Buy", 0.5f);
        game.soundCannonFire = Sound("CannonFire", 1f);
        game.powerUp = true;
        // Eight enemy templates, each tagged with its own name; SpawnEnemy picks among them at
        // random.
        game.enemies = new[] { "Shark", "Stingray", "JellyFish", "DeepShark", "DeepSharkL", "DeepSharkR", "SwordFishL", "SwordFishR" }
            .Select(tag => Enemy(tag, templates)).ToArray();

        GameObject collectible = Make("Collectible", templates);
        collectible.tag = "Collectible";
        // A square 0.8 collider; the sprite renderer and animator sit on a child, not on the
        // collectible itself.
        Box(collectible, 0.8f);
        GameObject collectibleSprite = Make("Sprite", collectible.transform);
        Collectible collectibleScript = collectible.AddComponent<Collectible>();
        collectibleScript.starfish = new Sprite("starfish");
        collectibleScript.treasure = new Sprite("treasure");
        collectibleScript.shield = new Sprite("shield");
        collectibleScript.collectiblePrefab = collectibleSprite.AddComponent<SpriteRenderer>();
        collectibleScript.collectiblePrefabAnim = collectibleSprite.AddComponent<Animator>();
        collectibleScript.collectEffectScript = collectEffect;
        collectibleScript.floatingTextScript = floatingText;
        collectibleScript.scoreText = floatingScore;
        game.collectible = collectible;

        UIManager ui = BuildUI();

        PlayerControl player = Make("Player").AddComponent<PlayerControl>();
        GameObject splash = Make("Splash", player.transform);
        player.splashEffectAnim = splash.AddComponent<Animator>();
        splash.SetActive(false);
        GameObject wave = Make("BigWave");
        wave.tag = "RandomWave";
        // A 12 by 3 collider; RandomBigWave starts it at x = -2 or 2, so it spans -8 to 4 or -4 to
        // 8.
        Box(wave, 12f, 3f);
        player.randomBigWave = wave.AddComponent<RandomBigWave>();

        SurfboardManager boards = Make("SurfboardManager").AddComponent<SurfboardManager>();
        boards.mainMenuSB = Ui("MenuBoard", ui.menuUI.transform).AddComponent<Image>();
        Transform boardHolder = Make("Boards").transform;
        // One board and one shop entry for each Item value, in declaration order; the index sets
        // both the entry's height and its price, so blackStripesSB at index 2 sits at y = 5 and
        // costs 100.
        boards.sbShopItems = Enum.GetValues<Item>().Select((item, i) => ShopEntry(item, i, Board(item, boardHolder), ui.shopRoot.transform)).ToArray();

        MinesSpawning mines = Make("MinesSpawning").AddComponent<MinesSpawning>();
        GameObject fog = Make("Fog");
        fog.transform.position = new Vector3(0f, 20f, 0f);
        mines.theFogController = fog.AddComponent<FogBehaviour>();
        mines.theFogController.theFog = Make("FogCloud", fog.transform);
        mines.ExplosiveMine = Make("Mine", templates);
        mines.ExplosiveMine.tag = "Mines";
        Box(mines.ExplosiveMine, 0.5f);
        mines.ExplosiveMine.AddComponent<IndvMineBehaviour>();

        GameObject ship = Make("PirateShip");
        ship.tag = "PirateShip";
        ship.transform.position = new Vector3(6f, -20f, 0f);
        Box(ship, 2f, 4f);
        PirateShipBehaviour pirate = ship.AddComponent<PirateShipBehaviour>();
        pirate.cannonPoints = Enumerable.Range(0, 3).Select(i => Cannon(i, ship.transform)).ToArray();
        pirate.cannonBall = Make("CannonBall", templates);
        pirate.cannonBall.tag = "CannonBall";
        Box(pirate.cannonBall, 0.4f);
        pirate.cannonBall.AddComponent<CannonBallBehaviour>();

        RewardEventSpawn reward = Make("RewardEventSpawn").AddComponent<RewardEventSpawn>();
        reward.starFish = Make("StarFish", templates);
        reward.starFish.tag = "StarFish";
        Box(reward.starFish, 0.8f);
        reward.starFish.AddComponent<IndvStarFishBehaviour>().collectEffectScript = collectEffect;

        InternetDetector internet = Make("InternetDetector").AddComponent<InternetDetector>();
        internet.debugText = Label("InternetStatus", ui.transform);
        // When INTERNET_CHECK_URL is set and not empty, the detector's link is overridden with it;
        // otherwise its link fields stay as they are.
        string checkURL = Environment.GetEnvironmentVariable("INTERNET_CHECK_URL");
        if (!string.IsNullOrEmpty(checkURL))
        {
            internet.overrideDefaultLink = true;
            internet.overrideLink = checkURL;
        }

        PushNotification reminders = Make("PushNotification").AddComponent<PushNotification>();
        // One reminder whose timer is oneDay, 86400 seconds.
        reminders.notificationObj = new[] { new NotificationObj("Surf's up!", "The waves are waiting for you.", 0f) { timer = NotificationTimer.oneDay } };

        // This button gets no click listener here, and it is placed at y = -8 under the main menu.
        GameObject restore = Button("Restore", ui.menuUI.transform, new Rect(40f, 40f, 300f, 100f), null).gameObject;
        restore.transform.position = new Vector3(0f, -8f, 0f);
        Label("RestoreText", restore.transform).text = "Restore purchases";
        restore.AddComponent<IAPRestorerIOS>();

        // One leaderboard entry; ReportToLeaderboard finds it by this name and picks its iOS or
        // Android id by platform.
        PlayGamesData leaderboard = new PlayGamesData(PlayGamesType.Leaderboard);
        leaderboard.name = "leaderboard_score_leaderboard";
        leaderboard.androidID = "android_score_leaderboard";
        leaderboard.iOSID = "ios_score_leaderboard";
        Make("PlayGamesManager").AddComponent<PlayGamesManager>().playGamesData = new[] { leaderboard };
        Make("ModulesManager").AddComponent<ModulesManager>();
        // GetID prepends this prefix to an item name to form a store product id.
        Make("UnityIAPManager").AddComponent<UnityIAPManager>().productIDPrefix = "com.zenvetro.mmmfinger.";

        // Activating the root runs Awake on everything built above in one pass, so the singletons
        // register and each component sees its fields set.
        scene.SetActive(true);
    }

    /// <summary>The active button of that name, or null.</summary>
    public static Button FindButton(string name) => UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);

    /// <summary>
    /// Builds the canvas and returns its UIManager with every field set; the main menu and the shop
    /// share mainMenuPanel, while game over and the in-game counters hang directly off the canvas.
    /// </summary>
    static UIManager BuildUI()
    {
        GameObject canvas = Ui("Canvas", root);
        UIManager ui = canvas.AddComponent<UIManager>();
        ui.mainMenuPanel = Ui("MainMenuPanel", canvas.transform).GetComponent<RectTransform>();
        Transform panel = ui.mainMenuPanel;

        ui.menuUI = Ui("MainMenu", panel);
        ui.mainMenuContainer = ui.menuUI.AddComponent<Animator>();
        ui.bestScoreTextMainMenu = Label("MenuBestScore", ui.menuUI.transform);
        Button("Play", ui.menuUI.transform, new Rect(340f, 860f, 400f, 200f), ui.StartGame);
        Button("Shop", ui.menuUI.transform, new Rect(340f, 600f, 400f, 150f), ui.TransitionToShop);
        ui.popUpElement = Ui("PopUp", ui.menuUI.transform);
        Label("PopUpText", ui.popUpElement.transform).text = "Keep your finger on the screen to surf.";
        Button("PopUpOK", ui.popUpElement.transform, new Rect(390f, 1200f, 300f, 120f), ui.PopUpButton);

        GameObject gameOver = Ui("GameOver", canvas.transform);
        ui.gameOverContainer = gameOver.AddComponent<Animator>();
        ui.scoreTextGameOver = Label("GameOverScore", gameOver.transform);
        ui.bestScoreTextGameOver = Label("GameOverBestScore", gameOver.transform);
        gameOver.SetActive(false);

        ui.scoreInGameText = Label("Score", canvas.transform);
        ui.collectibleScoreText = Label("Coins", canvas.transform);
        // Three health bars and three shield bars. Reset relights every health bar and hides every
        // shield bar. ShielderPerkCheck indexes ShieldBar by the current shield count, so a board
        // maximum of 3 fills all three.
        ui.HealthBar = Enumerable.Range(0, 3).Select(i => Ui("Health" + i, canvas.transform)).ToArray();
        ui.ShieldBar = Enumerable.Range(0, 3).Select(i => Ui("Shield" + i, canvas.transform)).ToArray();
        foreach (GameObject bar in ui.ShieldBar)
        {
            bar.SetActive(false);
        }

        ui.shopRoot = Ui("Shop", panel);
        ui.shopScrollRect = ui.shopRoot.AddComponent<ScrollRect>();
        ui.shopCoinText = Label("ShopCoins", ui.shopRoot.transform);
        ui.choseInd = Ui("ChosenIndicator", ui.shopRoot.transform);
        // The chosen indicator and both shop pop-ups start hidden.
        ui.choseInd.SetActive(false);
        ui.selectedBox = new Sprite("selectedBox");
        ui.usualBox = new Sprite("usualBox");
        ui.shop_NoIntElement = Ui("NoInternetPopUp", ui.shopRoot.transform);
        Label("NoInternetText", ui.shop_NoIntElement.transform).text = "No internet connection.";
        Button("ShopPopUpOK", ui.shop_NoIntElement.transform, new Rect(390f, 900f, 300f, 120f), ui.ShopPopUpButton);
        ui.shop_NoIntElement.SetActive(false);
        ui.proc_PopUpElement = Ui("ProcessingPopUp", ui.shopRoot.transform);
        ui.proc_PopUpElement.SetActive(false);
        ui.fbPageURL = "https://www.facebook.com/";
        ui.visitFBBtn = Button("VisitFB", ui.shopRoot.transform, default, ui.VisitFBPage);
        ui.claimSBBtn = Button("ClaimSB", ui.shopRoot.transform, default, ui.ClaimDraberaSB);
        return ui;
    }

    /// <summary>A surfboard with the five children IndvSurfBoard reads, and its perks.</summary>
    static GameObject Board(Item item, Transform parent)
    {
        GameObject board = Make(item.ToString(), parent);
        board.tag = "Player";
        // Every board starts at (0, -5.4), the spot Reset returns the controlled board to.
        board.transform.position = new Vector3(0f, -5.4f, 0f);
        board.AddComponent<SpriteRenderer>().sprite = new Sprite(item.ToString());
        board.AddComponent<Animator>();
        Box(board, 0.6f, 1f);
        // Every child starts inactive, and ShieldEffect alone has no Animator.
        foreach (string child in new[] { "Ripple", "Die", "Tutorial", "ShieldEffect", "Explosion" })
        {
            GameObject part = Make(child, board.transform);
            if (child != "ShieldEffect")
            {
                part.AddComponent<Animator>();
            }
            part.SetActive(false);
        }
        IndvSurfBoard surfBoard = board.AddComponent<IndvSurfBoard>();
        // sharkSB gets 3 shields, greenLeafSB 2 and every other board 1; only woodenSB is a
        // pre-shielder and only swordfishSB a wave smoother.
        surfBoard.myMaxShields = item == Item.sharkSB ? 3 : item == Item.greenLeafSB ? 2 : 1;
        surfBoard.imPreShielder = item == Item.woodenSB;
        surfBoard.waveSmoother = item == Item.swordfishSB;
        return board;
    }

    /// <summary>A shop entry with the children ShopItem reads: 2 title, 4 price, 5 buy, 6 equip.</summary>
    static ShopItem ShopEntry(Item item, int index, GameObject board, Transform parent)
    {
        GameObject entry = Ui("Item_" + item, parent);
        // Entries stack 1.5 units apart from y = 8: index 0 is at 8 and index 11 at -8.5.
        entry.transform.position = new Vector3(0f, 8f - (1.5f * index), 0f);
        entry.AddComponent<Image>();
        // The children must be created in this order, since ShopItem reads them by index: Icon 0,
        // Frame 1, Title 2, CoinIcon 3, Price 4, buy slot 5, Equip 6.
        Ui("Icon", entry.transform).AddComponent<Image>();
        Ui("Frame", entry.transform).AddComponent<Image>();
        Label("Title", entry.transform);
        Ui("CoinIcon", entry.transform).AddComponent<Image>();
        Label("Price", entry.transform);
        bool free = item == Item.defaultSB || item == Item.draberaSB;
        // Free boards get a plain image in slot 5 instead of a buy button, which keeps Equip at
        // index 6.
        if (free)
        {
            Ui("NoBuy", entry.transform).AddComponent<Image>();
        }
        else
        {
            Button("Buy_" + item, entry.transform, default, null);
        }
        Button("Equip_" + item, entry.transform, default, null);

        ShopItem shopItem = entry.AddComponent<ShopItem>();
        shopItem.itemName = item;
        shopItem.itemType = Com.ZenveTro.MMMFinger.Type.surfboard;
        // For example, greenLeafSB shows as greenLeaf board.
        shopItem.itemUINaming = item.ToString().Replace("SB", " board");
        // Free boards cost 0 and the others 50 per index, so goldSB at index 4 costs 200.
        shopItem.pricing = free ? 0 : 50 * index;
        shopItem.premium = item == Item.goldSB;
        shopItem.itemInstance = board;
        return shopItem;
    }

    /// <summary>An enemy with its tag and the seven sprite children its animation controller flips.</summary>
    static GameObject Enemy(string tag, Transform parent)
    {
        GameObject enemy = Make(tag, parent);
        enemy.tag = tag;
        Box(enemy, 1f);
        // Seven sprite renderers, one on each child from Sprite0 to Sprite6, handed to the
        // controller as an array.
        enemy.AddComponent<EnemyAnimationController>().sprite = Enumerable.Range(0, 7)
            .Select(i => Make("Sprite" + i, enemy.transform).AddComponent<SpriteRenderer>()).ToArray();
        return enemy;
    }

    /// <summary>A cannon point: child 0 fires, child 1 is the warning.</summary>
    static GameObject Cannon(int index, Transform ship)
    {
        GameObject cannon = Make("Cannon" + index, ship);
        // Cannons sit one unit to the ship's left, at local y -1, 0 and 1 for index 0, 1 and 2.
        cannon.transform.localPosition = new Vector3(-1f, index - 1f, 0f);
        // Child order matters: Fire is child 0, and Warning, hidden, is child 1.
        Make("Fire", cannon.transform).AddComponent<Animator>();
        Make("Warning", cannon.transform).SetActive(false);
        return cannon;
    }

    static AudioSource Sound(string name, float length)
    {
        AudioSource sound = Make("Sound" + name).AddComponent<AudioSource>();
        sound.length = length;
        return sound;
    }

    /// <summary>
    /// A negative height, the default, makes the box square, so Box(x, 0.8f) gives 0.8 by 0.8; a
    /// height of 0 is kept as 0.
    /// </summary>
    static void Box(GameObject gameObject, float width, float height = -1f)
    {
        gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height < 0f ? width : height);
    }

    /// <summary>
    /// Every button gets an Image. When onClick is null no listener is added, as for the shop buy
    /// and equip buttons and Restore.
    /// </summary>
    static Button Button(string name, Transform parent, Rect screenRect, Action onClick)
    {
        GameObject gameObject = Ui(name, parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        button.screenRect = screenRect;
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static Text Label(string name, Transform parent) => Ui(name, parent).AddComponent<Text>();

    /// <summary>
    /// UI objects get a RectTransform in place of a plain Transform.
    /// </summary>
    static GameObject Ui(string name, Transform parent) => Make(name, parent, typeof(RectTransform));

    /// <summary>
    /// Extra component types go to the GameObject constructor. A null parent means root, which is
    /// itself null until Build sets it, leaving the object at the top level.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params System.Type[] transformType)
    {
        GameObject gameObject = new GameObject(name, transformType);
        gameObject.transform.SetParent(parent ?? root);
        return gameObject;
    }
}
