using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The launch and game scenes, built in code as the engine would build them from their scene data: the
/// loading form with the ad manager; the managers, the UI with both dialogs, and one level with a gun,
/// an enemy, a wood block and a TNT block.
/// </summary>
public static class GameScene
{
    public static MrGun Gun;
    public static MrEnemy Enemy;
    public static MrWood Wood;
    public static MrBlockTNT Tnt;

    /// <summary>Starts a run as the game's launch scene does: it is loaded once, then hands on to "Game".</summary>
    public static void Launch()
    {
        Host.Load("Launch", BuildLaunch);
        Load();
    }

    /// <summary>Registers the scene as "Game" and loads it; reloading it (the next level) builds it again.</summary>
    public static void Load() => Host.Load("Game", Build);

    public static GameObject Make(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    private static RectTransform Ui(string name, Transform parent, bool active = true)
    {
        var rect = Make(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
        rect.gameObject.SetActive(active);
        return rect;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).gameObject.AddComponent<T>();

    /// <summary>The launch scene: the loading form, kept across scene loads, with the ad manager and its UI under it.</summary>
    private static void BuildLaunch()
    {
        var canvas = Ui("Canvas", Add<LoadingUIForm>("LoadingUIForm").transform);
        var ad = Add<MrAdManager>("AdManager", canvas);
        ad.isOpenAd = true;
        ad.tipsTxt = Ui<Text>("Tips", canvas);
        ad.tipsTxt.gameObject.SetActive(false);
        ad.commitPanel = Ui("CommentPanel", canvas, false);
        ad.commitBg = Ui("CommentBg", ad.commitPanel);
        ad.redeemPanel = Ui("RedeemPanel", canvas, false);
        ad.redeemBg = Ui("RedeemBg", ad.redeemPanel);
        ad.redeemInput = Ui<InputField>("RedeemInput", ad.redeemBg);
        ad.hutuiImg = Ui<Image>("HuTui", canvas);
        ad.coinEffect = Add<ParticleSystem>("CoinEffect", canvas);
    }

    private static void Build()
    {
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographicSize = 9.6f;
        camera.transform.position = new Vector3(0, 0, -10);
        Add<EventSystem>("EventSystem");

        var audio = Add<MrAudioManager>("AudioManager");
        audio.bgAudio = Add<AudioSource>("BGM", audio.transform);
        audio.bgAudio.clip = Resources.Load<AudioClip>(MrAudioManager.clip_bgm);
        audio.normalAudio = Add<AudioSource>("Normal", audio.transform);
        audio.otherAudio = Add<AudioSource>("Other", audio.transform);

        var canvas = Ui("Canvas", null);
        Add<Ads>("Ads");

        var game = Add<GameController>("GameController");
        game.buyBulletTips = Ui("BuyBulletTips", canvas, false).gameObject;
        game.failHelp = Ui("FailHelp", canvas, false).gameObject;
        game.guidePanel = Ui("RateGuide", canvas, false).gameObject;
        game.shopPanel = Ui<ShopPanel>("ShopPanel", canvas);
        game.shopPanel.gameObject.SetActive(false);
        game.shopPanel.bgImg = Ui<Image>("ShopBg", game.shopPanel.transform);
        game.shopPanel.recttrans = Ui("ShopContent", game.shopPanel.transform);
        game.shopPanel.videoBtn = Ui<Button>("VideoButton", game.shopPanel.recttrans);
        game.shopPanel.closeBtn = Ui<Button>("CloseButton", game.shopPanel.recttrans);

        var ui = Add<MrUIManager>("UIManager", canvas);
        ui.mrMainPanel = Ui<MrMainPanel>("MainPanel", canvas);
        ui.mrMainPanel.coinText = Ui<Text>("Coins", ui.mrMainPanel.transform);
        ui.mrGamePanel = Ui<MrGamePanel>("GamePanel", canvas);
        ui.mrGamePanel.bulletCount = 3;
        ui.mrGamePanel.loseDialog = BuildLoseDialog(canvas);
        ui.mrGamePanel.winDialog = BuildWinDialog(canvas);

        var controller = Add<MrGameController>("GameController");
        controller.currentMrLevel = BuildLevel();
        controller.currentLevelObj = controller.currentMrLevel.gameObject;
    }

    private static DialogLoseUIPanel BuildLoseDialog(Transform canvas)
    {
        var lose = Ui<DialogLoseUIPanel>("DialogLose", canvas);
        lose.gameObject.SetActive(false);
        lose.panel = Ui("Panel", lose.transform).gameObject;
        lose.buttons = Ui("Buttons", lose.panel.transform).gameObject;
        lose.lose = Ui("Lose", lose.panel.transform);
        lose.coinText = Ui<Text>("Coins", lose.panel.transform);
        lose.coin_skip_btn = Ui("CoinSkip", lose.buttons.transform);
        lose.ads_skip_btn = Ui("AdsSkip", lose.buttons.transform);
        lose.addCoinsBtn = Ui("AddCoins", lose.buttons.transform);
        lose.noShootRecttrans = Ui("NoShoot", lose.panel.transform, false);
        lose.loseRecttrans = Ui("LosePanel", lose.panel.transform, false);
        return lose;
    }

    private static DialogWinLose BuildWinDialog(Transform canvas)
    {
        var win = Ui<DialogWinLose>("DialogWin", canvas);
        win.gameObject.SetActive(false);
        win.win = Ui("Win", win.transform);
        win.titleImage = Ui<Image>("Title", win.win);
        win.dicsctiptTitle = new[] { new Sprite { name = "Good" }, new Sprite { name = "Great" }, new Sprite { name = "Perfect" } };
        win.starts = Enumerable.Range(0, 3).Select(i =>
        {
            var star = Ui<Image>("Star" + i, win.win);
            star.gameObject.AddComponent<TurnSmall>();
            return star.transform;
        }).ToArray();
        win.componments = Ui("Components", win.win);
        win.componments.localPosition = new Vector3(0, -1500);
        win.watchAdsGet_3_stars = Ui("ThreeStarsAd", win.componments);
        win.getCoinsValue = Ui<Text>("GetCoins", win.componments);
        win.currencyCoin = Ui<Text>("Coins", win.componments);
        win.adsIcon = Ui("AdsIcon", win.componments).gameObject;
        win.getCoinsGo = Ui("TripleCoins", win.componments).gameObject;
        win.addCoinsBtn = Ui("AddCoins", win.componments).gameObject;
        return win;
    }

    private static MrLevel BuildLevel()
    {
        var level = Add<MrLevel>("Level" + LevelSelectController.selectedLevel);

        var bullet = Add<MrBullet>("Bullet");
        Host.Prefab(bullet.gameObject);
        bullet.tag = "Bullet";
        bullet.rigid = bullet.gameObject.AddComponent<Rigidbody2D>();
        bullet.collid = bullet.gameObject.AddComponent<CircleCollider2D>();
        ((CircleCollider2D)bullet.collid).radius = 0.15f;

        Gun = Add<MrGun>("Gun", level.transform);
        Gun.transform.position = new Vector3(0, -6);
        Gun.bullet = bullet;
        Gun.gunPointInitTrans = Make("GunPointInit", Gun.transform).transform;
        Gun.handTrans = Make("Hand", Gun.transform).transform;
        // The muzzle points down the hand, which turns toward the pointer.
        Gun.gunPointTrans = Make("GunPoint", Gun.handTrans).transform;
        Gun.gunPointTrans.localPosition = new Vector3(0, -0.5f);
        Gun.gunPointTrans.localEulerAngles = new Vector3(0, 0, -90);
        Gun.line = Add<LineRenderer>("AimLine", Gun.transform);
        Gun.frontSight = Add<SpriteRenderer>("FrontSight", Gun.transform);

        Enemy = Add<MrEnemy>("Enemy", level.transform);
        Enemy.tag = "Enemy";
        Enemy.transform.position = new Vector3(0, 3);
        Enemy.gameObject.AddComponent<Rigidbody2D>();
        Enemy.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        Enemy.bloodEffect = Add<ParticleSystem>("Blood", Enemy.transform);

        Wood = Block<MrWood>("Wood", level.transform, new Vector3(-3, 0), new Vector2(2, 0.5f));
        Tnt = Block<MrBlockTNT>("TNT", level.transform, new Vector3(3, 0), new Vector2(1, 1));
        var blast = Add<CircleCollider2D>("TNTBlast", Tnt.transform);
        blast.isTrigger = true;
        blast.radius = 2.5f;
        Tnt.tntEffectCollider = blast;
        Tnt.textObj = Make("Text", Tnt.transform);
        Tnt.psOjbs = new[] { Add<ParticleSystem>("Explosion", Tnt.transform) };
        return level;
    }

    /// <summary>A block: a body, a box collider and a sprite, with its script.</summary>
    public static T Block<T>(string name, Transform parent, Vector3 position, Vector2 size) where T : Component
    {
        var go = Make(name, parent, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer));
        go.transform.position = position;
        go.GetComponent<BoxCollider2D>().size = size;
        return go.AddComponent<T>();
    }

    /// <summary>Puts the pointer on a world point, held or released.</summary>
    public static void Point(Vector2 world, bool held) => Host.Pointer(Camera.main.WorldToScreenPoint(world), held);

    /// <summary>One shot: hold the pointer on the aim point for a few frames, release, and play until the bullet is gone.</summary>
    public static void Shoot(Vector2 aim)
    {
        Point(aim, true);
        Host.Run(0.1f);
        Point(aim, false);
        Host.Frame();
        for (float t = 0; t < 6 && MrGameController.Instance.currentLevelObj.GetComponentsInChildren<MrBullet>().Length > 0; t += 1 / 60f)
            Host.Frame();
        Host.Run(1);
    }
}
