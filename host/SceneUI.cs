// The example host's UI: the NGUI root with UIManager and every panel, laid out in screen pixels
// around the centre, with blank sprites, labels and buttons (BoxCollider + UIButtonMessage).
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// Click in the host looks the overlay up by this name, so the overlay sprite and the host must
    /// keep the same name.
    /// </summary>
    public const string GuideBlockerName = "GuideBlackBG";
    /// <summary>
    /// The overlay's depth. Raise adds twice this (40) to pop-up widgets, and Click compares widget
    /// depths against this overlay.
    /// </summary>
    public const int GuideBlockerDepth = 20;
    /// <summary>
    /// Screen size in pixels for the builders below. BuildUI sets it first, so each panel builder
    /// must run after that.
    /// </summary>
    static int W, H;

    /// <summary>
    /// Runs at the end of BuildObjects, after Localization.language is set, so every T call below
    /// returns text in the chosen language.
    /// </summary>
    static void BuildUI(BuiltScene scene)
    {
        W = scene.ScreenWidth;
        H = scene.ScreenHeight;

        // The UI lives far from the track, on the UI layer, seen by its own orthographic camera.
        GameObject root = new GameObject(UIRootName);
        root.layer = UILayer;
        // Lifted 10000 units above the world origin, away from the track.
        root.transform.position = new Vector3(0, 10000, 0);
        scene.UIRoot = root;
        UIManager ui = root.AddComponent<UIManager>();
        // The camera sits 500 back along z, facing the panels at z 0.
        GameObject camGo = Child(root, "UICamera", new Vector3(0, 0, -500));
        Camera uiCam = camGo.AddComponent<Camera>();
        uiCam.orthographic = true;
        // Half the screen height as orthographic size makes one unit one pixel. For 1280 that is
        // 640, so the camera spans y -640 to 640 around the root, and the positions below are
        // pixels from the screen centre.
        uiCam.orthographicSize = H / 2f;
        ui.UICamera = uiCam;

        // CommonUI's object is made before the others because the game panel's pause button
        // targets it. Its script and contents are added later, in BuildCommon.
        GameObject common = Panel(root, "CommonUI");
        GameObject story = Panel(root, "StoryUI");
        // Each Build function adds the panel's script, fills its fields and returns it to
        // UIManager.
        ui.storyUI = BuildStory(story);
        ui.mainUI = BuildMain(Panel(root, "MainUI"), root);
        ui.prepareUI = BuildPrepare(Panel(root, "PrepareUI"), root);
        GameObject gameUi = Panel(root, "GameUI");
        ui.gameUI = BuildGame(gameUi, root, common);
        ui.commonUI = BuildCommon(common, root);
        ui.gameEnd = BuildGameEnd(Panel(root, "GameEnd"), common);
        ui.skillUI = BuildSkills(Panel(root, "SkillUI"));
        ui.missionUI = BuildMissions(Panel(root, "MissionUI"));
        ui.settingUI = BuildSettings(Panel(root, "SettingUI"));
        ui.rankUI = BuildRank(Panel(root, "RankUI"), common);
        ui.guideUI = BuildGuide(Panel(root, "GuideUI"));
        // The dialog and common-guide panels are not stored on UIManager.
        BuildDialogs(Panel(root, "DialogUI"));
        BuildCommonGuide(Panel(root, "CommonGuide"));

        // Panels that read the player's data when shown start hidden; UIManager.Start hides the rest.
        ui.gameEnd.gameObject.SetActive(false);
        ui.skillUI.gameObject.SetActive(false);
        ui.missionUI.gameObject.SetActive(false);
        ui.settingUI.gameObject.SetActive(false);
        ui.rankUI.gameObject.SetActive(false);
        // Hidden through CommonGuide.Instance, which must therefore refer to the script
        // BuildCommonGuide added above.
        CommonGuide.Instance.gameObject.SetActive(false);
    }

    // ---- widgets ----

    static string T(string key)
    {
        // The text is looked up once, at build time, in the language set before BuildUI.
        return Localization.Get(key);
    }

    static GameObject Panel(GameObject root, string name)
    {
        return Child(root, name);
    }

    static GameObject UI(GameObject parent, string name, float x, float y)
    {
        // Child copies the parent's layer; setting UILayer again keeps widgets on the UI layer
        // under any parent.
        GameObject go = Child(parent, name, new Vector3(x, y, 0));
        go.layer = UILayer;
        return go;
    }

    static UILabel Label(GameObject parent, string name, string text, float x, float y)
    {
        UILabel label = UI(parent, name, x, y).AddComponent<UILabel>();
        // A null text becomes empty, so a label never holds null.
        label.text = text ?? string.Empty;
        return label;
    }

    static UISprite Sprite(GameObject parent, string name, string spriteName, float x, float y)
    {
        UISprite sprite = UI(parent, name, x, y).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    // A button: sprite, collider, and a UIButtonMessage sending fn to target (its own object when null).
    static GameObject Button(GameObject parent, string name, GameObject target, string fn, float x, float y,
        string captionKey = null, float w = 220, float h = 90)
    {
        GameObject go = UI(parent, name, x, y);
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.spriteName = "button";
        // The sprite and the collider are both w by h, so the clickable area matches the drawn
        // button. The size is cut to whole pixels.
        sprite.width = (int)w;
        sprite.height = (int)h;
        Box(go, Vector3.zero, new Vector3(w, h, 1), false);
        go.AddComponent<UIButton>();
        // UIButtonMessage sends fn to target when the button is clicked; the host's Click reaches
        // it with OnClick.
        UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
        msg.target = target;
        msg.functionName = fn;
        // The caption is always named "Caption", which Show uses to print the text under the
        // button's name.
        if (captionKey != null) Label(go, "Caption", T(captionKey), 0, 0);
        return go;
    }

    static PropShow MakePropShow(GameObject go, float size)
    {
        // Adds the PropShow script, then fills its backgrounds and container like every other prop
        // show.
        PropShow show = go.AddComponent<PropShow>();
        FillPropShow(show, size);
        return show;
    }

    static void FillPropShow(PropShow show, float size)
    {
        GameObject go = show.gameObject;
        // The order matters: index 0 is unlocked, 1 locked and 2 current, as the field's name
        // lists them. All three start active at the centre.
        show.Backgrounds_lock_unlock_current = new GameObject[] {
            Sprite(go, "Unlocked", "prop_bg_unlocked", 0, 0).gameObject,
            Sprite(go, "Locked", "prop_bg_locked", 0, 0).gameObject,
            Sprite(go, "Current", "prop_bg_current", 0, 0).gameObject };
        GameObject container = UI(go, "PropContainer", 0, 0);
        // The container's collider is a cube of the given size; the field holds that BoxCollider.
        show.propContainer = Box(container, Vector3.zero, Vector3.one * size, false);
    }

    // ---- panels ----

    static StoryUI BuildStory(GameObject panel)
    {
        // The background is the blank "white" sprite tinted black to cover the screen.
        StoryUI story = panel.AddComponent<StoryUI>();
        story.background = Sprite(panel, "Background", "white", 0, 0);
        story.background.color = Color.black;
        GameObject images = UI(panel, "StoryImages", 0, 0);
        // The slides sit 615 apart along x (0, 615 and 1230) inside one StoryImages object, each
        // with its text 400 below.
        Label(Sprite(images, "Slide1", "story1", 0, 0).gameObject, "Text", T("story1"), 0, -400);
        Label(Sprite(images, "Slide2", "story2", 615, 0).gameObject, "Text", T("story2"), 0, -400);
        UISprite final = Sprite(images, "Slide3", "story3", 1230, 0);
        Label(final.gameObject, "Text", T("story3"), 0, -400);
        story.stroyImages = images;
        // StoryUI gets the holder of all slides and, separately, the last slide.
        story.finalStroyImage = final.gameObject;
        // 60 above the bottom edge, which is y -580 for a 1280-high screen.
        Label(panel, "TapToSkip", T("tapToSkip"), 0, -H / 2 + 60);
        return story;
    }

    static MainUI BuildMain(GameObject panel, GameObject uiRoot)
    {
        MainUI main = panel.AddComponent<MainUI>();
        // Both logos share a spot 200 below the top edge and both start active.
        main.EnglishLogo = UI(panel, "EnglishLogo", 0, H / 2 - 200);
        Label(main.EnglishLogo, "Title", "STONE", 0, 0);
        main.ChineseLogo = UI(panel, "ChineseLogo", 0, H / 2 - 200);
        Label(main.ChineseLogo, "Title", "石头", 0, 0);
        // Play sends PrepareGame to the UI root, where UIManager sits, rather than to the panel.
        Button(panel, "PlayButton", uiRoot, "PrepareGame", 0, -H / 2 + 260, "play", 300, 120);
        // The bottom row is three 200-wide buttons at x -240, 0 and 240, leaving 40 between them,
        // 110 above the bottom edge.
        GameObject skill = Button(panel, "SkillButton", panel, "OnSkill", -240, -H / 2 + 110, "skills", 200);
        main.SkillBadge = Sprite(skill, "SkillBadge", "badge", 90, 40).gameObject;
        Label(main.SkillBadge, "Text", "!", 0, 0);
        Button(panel, "MissionButton", panel, "OnMission", 0, -H / 2 + 110, "missions", 200);
        Button(panel, "RankButton", panel, "OnRank", 240, -H / 2 + 110, "rank", 200);
        // Corner buttons are placed from W and H: settings 70 in from the top right, next stone 90
        // from the right edge at mid height, and login 110 from the left and 160 below the top.
        Button(panel, "SettingButton", panel, "OnSetting", W / 2 - 70, H / 2 - 70, "settings", 120, 120);
        Button(panel, "NextStoneButton", panel, "OnNextStone", W / 2 - 90, 0, "nextStone", 160, 120);
        GameObject login = Button(panel, "LoginButton", panel, "OnLogin", -W / 2 + 110, H / 2 - 160, null, 200);
        // The login caption is kept on MainUI. Its name, Caption, makes Show list it under
        // LoginButton.
        main.LoginLabel = Label(login, "Caption", T("login"), 0, 0);
        // Covers the game while the Java side shows something of its own (UIManager.ShowGameHider).
        main.gameHider = Sprite(panel, "GameHider", "white", 0, 0).gameObject;
        main.gameHider.SetActive(false);
        return main;
    }

    static PrepareUI BuildPrepare(GameObject panel, GameObject uiRoot)
    {
        PrepareUI prepare = panel.AddComponent<PrepareUI>();
        // Start sends StartGame to the UI root, as Play sends PrepareGame.
        prepare.startButton = Button(panel, "StartButton", uiRoot, "StartGame", 0, -H / 2 + 160, "start", 300, 120);

        GameObject buffs = UI(panel, "Buffs", 0, 120);
        FadeInUI fade = buffs.AddComponent<FadeInUI>();
        // The buff block is 120 above centre, and its FadeInUI gets a move vector of 600 down.
        fade.MoveVector = new Vector3(0, -600, 0);
        prepare.buff = fade;
        Label(buffs, "Title", T("buffTitle"), 0, 360);

        GameObject spinArea = UI(buffs, "SpinArea", 0, -300);
        // The spin button sits in SpinArea, 300 below the buff block's centre, and sends Spin to
        // the panel.
        GameObject spinButton = Button(spinArea, "SpinButton", panel, "Spin", 0, 0, null, 260, 100);
        prepare.SpinName = Label(spinButton, "SpinName", T("spin"), 0, 20);
        // The price pair puts the gem icon on the left and the count, starting at 2, on the right.
        GameObject price = UI(spinButton, "SpinPrice", 0, -25);
        prepare.SpinGemsLabel = Label(price, "SpinGems", "2", 20, 0);
        prepare.GmesSpriteGo = Sprite(price, "GemIcon", "gem", -20, 0).gameObject;
        prepare.FreeSpinGo = Label(spinButton, "FreeSpin", T("free"), 0, -25).gameObject;
        // The green background is index 0 and the red one index 1, stacked at the same spot.
        prepare.GreenAndRedSpinBG = new GameObject[] {
            Sprite(spinArea, "GreenBG", "spin_green", 0, 0).gameObject,
            Sprite(spinArea, "RedBG", "spin_red", 0, 0).gameObject };
        Label(spinArea, "NextFreeTitle", T("nextFreeSpin"), -250, -80);
        prepare.NextFreeSpinTime = Label(spinArea, "NextFreeSpinTime", "", -100, -80);
        Label(spinArea, "FreeSpinsTitle", T("freeSpins"), 120, -80);
        prepare.LeftFreeTimes = Label(spinArea, "LeftFreeTimes", "0", 250, -80);

        // Seven icon names, one per buff, for the BuffIcons to show.
        prepare.AllBuffIconNames = new string[] { "buff_RapidPowerBar", "buff_LessSpikes", "buff_CoinSucker",
            "buff_InvinciSize", "buff_GemFrequency", "buff_DUDMines", "buff_YETIStorm" };
        // Every per-card array has three slots, which the loop below fills at the same index.
        prepare.BuffIcons = new UISprite[3];
        prepare.NoBuffs = new GameObject[3];
        prepare.BuffDescs = new UILabel[3];
        prepare.BuffMaxDescs = new UILabel[3];
        prepare.BuffMaxOKButtons = new GameObject[3];
        prepare.BuffMaxPrice = new GameObject[3];
        prepare.MxButtonSprites = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            // The cards sit at x -230, 0 and 230, 100 above the block's centre.
            GameObject card = UI(buffs, "Buff" + i, (i - 1) * 230, 100);
            prepare.BuffIcons[i] = Sprite(card, "BuffIcon" + i, "buff_none", 0, 80);
            prepare.NoBuffs[i] = Label(card, "NoBuff" + i, "?", 0, 80).gameObject;
            prepare.BuffDescs[i] = Label(card, "BuffDesc" + i, "", 0, -20);
            GameObject maxHolder = UI(card, "BuffMax" + i, 0, -130);
            // Each max button sends its own handler, OnMaxBuff0, OnMaxBuff1 or OnMaxBuff2, to the
            // panel.
            GameObject maxButton = Button(maxHolder, "MaxBuffButton" + i, panel, "OnMaxBuff" + i, 0, 0, null, 200, 100);
            // MxButtonSprites holds the max button's own sprite.
            prepare.MxButtonSprites[i] = maxButton.GetComponent<UISprite>();
            prepare.BuffMaxDescs[i] = Label(maxButton, "BuffMaxDesc" + i, "", 0, 15);
            GameObject maxPrice = UI(maxButton, "BuffMaxPrice" + i, 0, -30);
            Sprite(maxPrice, "GemIcon", "gem", -20, 0);
            Label(maxPrice, "Price", "2", 20, 0);
            prepare.BuffMaxPrice[i] = maxPrice;
            // The OK sprite shares the holder and position of the max button.
            prepare.BuffMaxOKButtons[i] = Sprite(maxHolder, "BuffMaxOK" + i, "ok", 0, 0).gameObject;
        }
        return prepare;
    }

    static GameUI BuildGame(GameObject panel, GameObject uiRoot, GameObject common)
    {
        GameUI game = panel.AddComponent<GameUI>();
        game.ScoreLabel = Label(panel, "Score", "0", 0, H / 2 - 60);
        Label(panel, "BestTitle", T("best"), -80, H / 2 - 110);
        game.MaxScoreLabel = Label(panel, "MaxScore", "0", 40, H / 2 - 110);
        game.MultiplerLabel = Label(panel, "Multipler", "x1", -W / 2 + 60, H / 2 - 170);
        game.EnergyBar = Sprite(panel, "EnergyBar", "energy", -W / 2 + 200, H / 2 - 170);
        // The energy bar starts empty.
        game.EnergyBar.fillAmount = 0;
        game.GemNumberIngame = Label(panel, "GemNumber", "0", -W / 2 + 100, H / 2 - 230);
        game.GoldNumberIngame = Label(panel, "GoldNumber", "0", -W / 2 + 100, H / 2 - 280);
        game.FPSAndDistanceLbl = Label(panel, "FPSAndDistance", "", -W / 2 + 120, -H / 2 + 30);
        // Pause sends OnPause to CommonUI's object, not to the game panel.
        Button(panel, "PauseButton", common, "OnPause", W / 2 - 60, H / 2 - 60, null, 100, 100);
        // The fly button is 140 square, 80 in from the right edge and 200 above centre.
        game.FlyButton = Button(panel, "FlyButton", panel, "OnFly", W / 2 - 80, 200, "fly", 140, 140);

        game.TalkObject = UI(panel, "Talk", 0, 300);
        game.TalkLabel = Label(game.TalkObject, "TalkLabel", "", 0, 0);
        game.MissionTarget = UI(panel, "MissionTarget", 0, H / 2 - 350);
        game.MissionTargetLabel = Label(game.MissionTarget, "MissionTargetLabel", "", 0, 0);

        // The pause and continue pop-ups are children of the game panel; nothing here hides them.
        game.PauseUI = UI(panel, "PauseUI", 0, 0);
        Sprite(game.PauseUI, "Background", "dialog", 0, 0);
        Label(game.PauseUI, "Title", T("paused"), 0, 200);
        Button(game.PauseUI, "ResumeButton", panel, "OnContinuePlay", 0, 50, "resume", 300);
        // Main menu sends ReturnToMainFromGame to the UI root.
        Button(game.PauseUI, "MainMenuButton", uiRoot, "ReturnToMainFromGame", 0, -100, "mainMenu", 300);

        game.continueGameUI = UI(panel, "ContinueUI", 0, 0);
        Sprite(game.continueGameUI, "Background", "dialog", 0, 0);
        Label(game.continueGameUI, "Title", T("continueTitle"), 0, 220);
        game.ContinueTimeLabel = Label(game.continueGameUI, "ContinueTime", "", 0, 130);
        // The gem icon and price sit inside the continue button, below its caption.
        GameObject buy = Button(game.continueGameUI, "ContinueButton", panel, "OnBuyContinue", 0, 0, "continue", 300, 110);
        Sprite(buy, "GemIcon", "gem", 90, -30);
        game.ContinuePriceLabel = Label(buy, "ContinuePrice", "1", 120, -30);
        Button(game.continueGameUI, "GiveUpButton", panel, "OnGiveUpContinue", 0, -150, "giveUp", 300);
        game.LastContinueTip = Label(game.continueGameUI, "LastContinueTip", T("lastContinue"), 0, -260).gameObject;

        // The score popup: ScoreUI with its label.
        GameObject popup = new GameObject("ScoreUI");
        popup.layer = UILayer;
        ScoreUI scoreUI = popup.AddComponent<ScoreUI>();
        scoreUI.scoreLabel = Label(popup, "ScoreLabel", "", 0, 0);
        game.ScoreUIPrefab = Prefab(popup);
        return game;
    }

    static CommonUI BuildCommon(GameObject panel, GameObject uiRoot)
    {
        CommonUI common = panel.AddComponent<CommonUI>();
        // Read through Text, which throws if Resources holds no ShopConfig.
        common.shopConfigText = Text("ShopConfig");
        common.GemsAndGold = UI(panel, "GemsAndGold", -W / 2 + 150, H / 2 - 60);
        Sprite(common.GemsAndGold, "GemIcon", "gem", -80, 0);
        common.GemsLabel = Label(common.GemsAndGold, "Gems", "0", -30, 0);
        Sprite(common.GemsAndGold, "GoldIcon", "gold", 40, 0);
        common.GoldLabel = Label(common.GemsAndGold, "Gold", "0", 90, 0);
        common.ShopButton = Button(panel, "ShopButton", panel, "OnShowShop", -W / 2 + 60, H / 2 - 140, "shopPlus", 80, 80);

        // ReturnToMainButton.functionName is set by whoever opens a panel (UIManager.Return...).
        GameObject back = Button(panel, "ReturnButton", uiRoot, "ReturnToMain", -W / 2 + 80, -H / 2 + 80, "back", 140, 100);
        // The component itself is stored, so its functionName can be changed later.
        common.ReturnToMainButton = back.GetComponent<UIButtonMessage>();

        GameObject fade = UI(panel, "SceneFadeOut", 0, 0);
        SceneFadeOut fadeOut = fade.AddComponent<SceneFadeOut>();
        // SceneFadeOut's sprite is on the same object and starts as fully transparent black.
        fadeOut.blackSprite = fade.AddComponent<UISprite>();
        fadeOut.blackSprite.spriteName = "white";
        fadeOut.blackSprite.color = new Color(0, 0, 0, 0);
        common.ScneFadeOutGO = fade;

        GameObject shop = UI(panel, "Shop", 0, 0);
        Sprite(shop, "Background", "dialog", 0, 0);
        Label(shop, "Title", T("shop"), 0, H / 2 - 120);
        common.ShopGemsLabel = Label(shop, "ShopGems", "0", -100, H / 2 - 190);
        common.ShopGoldLabel = Label(shop, "ShopGold", "0", 100, H / 2 - 190);
        // The coin doubler sits at the top of the shop, at y 330.
        common.CoinDoublerItem = ShopItem(shop, panel, "BuyCoinDoublerButton", "BuyCoinDoubler", 0, 330);
        common.GoldItems = new UILabel[8];
        common.GemItems = new UILabel[8];
        // Four rows at y 200, 70, -60 and -190, with gold on the left at x -170 and gems on the
        // right at 170. Button names and handlers count from 1.
        for (int i = 0; i < 4; i++)
        {
            UILabel[] gold = ShopItem(shop, panel, "BuyGold" + (i + 1) + "Button", "BuyGold" + (i + 1), -170, 200 - i * 130);
            UILabel[] gem = ShopItem(shop, panel, "BuyGem" + (i + 1) + "Button", "BuyGem" + (i + 1), 170, 200 - i * 130);
            // Each item fills two slots, its description at 2i and its price at 2i+1; row i=2
            // (BuyGold3) fills GoldItems[4] and [5].
            common.GoldItems[2 * i] = gold[0];
            common.GoldItems[2 * i + 1] = gold[1];
            common.GemItems[2 * i] = gem[0];
            common.GemItems[2 * i + 1] = gem[1];
        }
        Button(shop, "RestorePurchaseButton", panel, "RestorePurchase", -170, -400, "restorePurchase", 300);
        Button(shop, "CloseShopButton", panel, "OnCloseShop", 170, -400, "close", 300);
        common.Shop = shop;
        // Raise runs after every shop widget exists, since it only changes widgets already
        // present. The shop is hidden afterwards.
        Raise(shop);
        shop.SetActive(false);

        // The exit dialog and the invite list are built active; nothing here hides them.
        common.ExitDlg = UI(panel, "ExitDlg", 0, 0);
        Sprite(common.ExitDlg, "Background", "dialog", 0, 0);
        Label(common.ExitDlg, "Text", T("exitConfirm"), 0, 100);
        Button(common.ExitDlg, "ExitGameButton", panel, "OnExitGame", -150, -60, "yes");
        Button(common.ExitDlg, "CancelExitButton", panel, "OnQuitExitDlg", 150, -60, "no");

        common.InviteFriend = UI(panel, "InviteFriend", 0, 0);
        Sprite(common.InviteFriend, "Background", "dialog", 0, 0);
        Label(common.InviteFriend, "Title", T("inviteFriends"), 0, H / 2 - 150);
        GameObject grid = UI(common.InviteFriend, "InviteFriendGrid", 0, 300);
        UIGrid uiGrid = grid.AddComponent<UIGrid>();
        uiGrid.arrangement = UIGrid.Arrangement.Vertical;
        // A vertical grid with 110-high cells for the friend rows.
        uiGrid.cellHeight = 110;
        common.InviteFriendGrid = grid;
        Button(common.InviteFriend, "CloseInviteButton", panel, "CloseInviteFriendUI", 0, -H / 2 + 150, "close");

        // One friend row of the invite list.
        GameObject row = new GameObject("InviteFriendItem");
        row.layer = UILayer;
        InviteFriendUI invite = row.AddComponent<InviteFriendUI>();
        invite.Icon = UI(row, "Icon", -220, 0).AddComponent<UITexture>();
        invite.NameLabel = Label(row, "Name", "", -60, 0);
        // Each friend row's invite button sends OnInvite to its own row, where InviteFriendUI
        // sits.
        invite.InviteButton = Button(row, "InviteButton", row, "OnInvite", 200, 0, "invite", 160, 80);
        common.FriendPrefab = Prefab(row);
        return common;
    }

    static UILabel[] ShopItem(GameObject shop, GameObject common, string name, string fn, float x, float y)
    {
        // Returns the description label, 20 above centre, at 0 and the price label, 25 below, at
        // 1.
        GameObject button = Button(shop, name, common, fn, x, y, null, 320, 110);
        return new UILabel[] { Label(button, "Desc", "", 0, 20), Label(button, "Price", "", 0, -25) };
    }

    static GameEnd BuildGameEnd(GameObject panel, GameObject common)
    {
        GameEnd end = panel.AddComponent<GameEnd>();

        // The Mission and Statistics pages both sit at the centre of the panel.
        end.Mission = UI(panel, "Mission", 0, 0);
        end.MissionCurrentGo = UI(end.Mission, "CurrentMission", 0, 200);
        end.CurrentMissionTitleLbl = Label(end.MissionCurrentGo, "Title", "", 0, 200);
        // The current mission's prop show has a 150 container; the next mission's below has 120.
        end.CurrentMissionProp = MakePropShow(UI(end.MissionCurrentGo, "CurrentMissionProp", -200, 60), 150);
        end.CurrentMissionDescLbl = Label(end.MissionCurrentGo, "MissionDesc", "", 80, 120);
        end.CurrentMissionPropLbl = Label(end.MissionCurrentGo, "PropName", "", 80, 60);
        end.CurrentMissionPropDescLbl = Label(end.MissionCurrentGo, "PropDesc", "", 80, 0);
        end.CurrentMissionProgress = Sprite(end.MissionCurrentGo, "MissionProgress", "progress", 0, -90);
        end.MissionProgressLbl = Label(end.MissionCurrentGo, "MissionProgressLabel", "", 0, -90);
        // Fast unlock sends FastCompleteCurrentMission to the panel; its gem price label sits
        // inside the button.
        GameObject fast = Button(end.MissionCurrentGo, "FastUnlockButton", panel, "FastCompleteCurrentMission", 0, -200, "unlockNow", 300);
        Sprite(fast, "GemIcon", "gem", 90, -30);
        end.FastUnlockLbl = Label(fast, "Gems", "", 120, -30);

        end.MissionNextGo = UI(end.Mission, "NextMission", 0, -250);
        Label(end.MissionNextGo, "Title", T("nextGoal"), 0, 80);
        end.NextMissionProp = MakePropShow(UI(end.MissionNextGo, "NextMissionProp", -200, 0), 120);
        end.NextMissionDescLbl = Label(end.MissionNextGo, "MissionDesc", "", 80, 20);
        end.NextMissionPropLbl = Label(end.MissionNextGo, "PropName", T("unknown"), 80, -30);
        end.MissionNext = Button(end.Mission, "MissionNextButton", panel, "OnMissionNext", 0, -H / 2 + 120, "next", 300);

        end.Statistics = UI(panel, "Statistics", 0, 0);
        Label(end.Statistics, "ScoreTitle", T("score"), 0, H / 2 - 150);
        end.score = Label(end.Statistics, "Score", "0", 0, H / 2 - 220);
        end.HighScore = Label(end.Statistics, "HighScore", "", 0, H / 2 - 280);
        end.newRecordGo = Label(end.Statistics, "NewRecord", T("newRecord"), 200, H / 2 - 220).gameObject;
        end.reward = UI(end.Statistics, "Reward", 0, H / 2 - 360);
        end.rewardLabelTitle = Label(end.reward, "RewardTitle", T("reward"), -80, 0).gameObject;
        Sprite(end.reward, "GoldIcon", "gold", 20, 0);
        end.rewardGoldLabel = Label(end.reward, "RewardGold", "0", 80, 0);
        // The coin doubler sends BuyCoinDoubler to CommonUI, the same handler as the shop's item.
        end.coinDoubler = Button(end.Statistics, "CoinDoublerButton", common, "BuyCoinDoubler", 0, H / 2 - 450, "coinDoubler", 320);
        end.StatisticsNext = Button(end.Statistics, "StatNextButton", panel, "OnStatNext", 0, -H / 2 + 120, "next", 300);
        // The show-off button shares its position with StatNextButton.
        end.ShowOffAndNextButton = Button(end.Statistics, "ShowOffButton", panel, "ShowOff", 0, -H / 2 + 120, "showOff", 300);
        // A second UIButtonMessage on the show-off button means one click sends both ShowOff and
        // OnStatNext to the panel.
        UIButtonMessage next = end.ShowOffAndNextButton.AddComponent<UIButtonMessage>();
        next.target = panel;
        next.functionName = "OnStatNext";
        return end;
    }

    static SkillUI BuildSkills(GameObject panel)
    {
        SkillUI skills = panel.AddComponent<SkillUI>();
        Label(panel, "Title", T("skills"), 0, H / 2 - 150);
        GameObject scroll = UI(panel, "ScrollView", 0, 0);
        // UIPanel and UIScrollView both go on the ScrollView object.
        scroll.AddComponent<UIPanel>();
        scroll.AddComponent<UIScrollView>();
        skills.ScrollView = scroll;
        // Ten rows, one per Skill value from 0 to 9, from y 440 down to -460 in steps of 100.
        skills.AllSkillItems = new SkillItem[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject row = UI(scroll, "SkillItem" + i, 0, 440 - i * 100);
            SkillItem item = row.AddComponent<SkillItem>();
            item.skill = (Skill)i;
            // The icon name is "skill_" followed by the enum name of (Skill)i.
            item.SkillIcon = Sprite(row, "Icon", "skill_" + (Skill)i, -300, 0);
            item.skillTitle = Label(row, "Title", "", -150, 25);
            item.skillDetail = Label(row, "Detail", "", -150, -20);
            // Five stars, 30 apart, each with a background and a foreground sprite.
            item.stars = new Star[5];
            for (int s = 0; s < 5; s++)
            {
                GameObject starGo = UI(row, "Star" + s, 20 + s * 30, 25);
                Star star = starGo.AddComponent<Star>();
                star.Bg = Sprite(starGo, "Bg", "star_bg", 0, 0).gameObject;
                star.Fg = Sprite(starGo, "Fg", "star", 0, 0).gameObject;
                item.stars[s] = star;
            }
            GameObject buy = Button(row, "BuyButton", row, "OnBuy", 250, 0, null, 180, 90);
            item.UpgradeButtonSprite = buy.GetComponent<UISprite>();
            // The gold icon is index 0 and the gem icon index 1, at the same spot in the buy
            // button.
            item.GoldAndGems = new GameObject[] {
                Sprite(buy, "GoldIcon", "gold", -50, 0).gameObject,
                Sprite(buy, "GemIcon", "gem", -50, 0).gameObject };
            item.priceLable = Label(buy, "Price", "", 20, 0);
            item.canUpdate = Sprite(buy, "CanUpgrade", "arrow_up", 70, 30).gameObject;
            // The max-level label covers the price area of the buy button.
            item.Complete = Label(buy, "Complete", T("maxLevel"), 0, 0).gameObject;
            skills.AllSkillItems[i] = item;
        }
        return skills;
    }

    static MissionUI BuildMissions(GameObject panel)
    {
        MissionUI missions = panel.AddComponent<MissionUI>();
        Label(panel, "Title", T("missions"), 0, H / 2 - 150);
        missions.PrevButton = Button(panel, "PrevPageButton", panel, "OnPrePage", -W / 2 + 80, 0, "prev", 120, 120);
        missions.NextButton = Button(panel, "NextPageButton", panel, "OnNextPage", W / 2 - 80, 0, "nextPage", 120, 120);
        missions.PageLabel = Label(panel, "Page", "", 0, -H / 2 + 200);
        // Twelve slots, one page of the grid.
        missions.AllPropShows = new PropShowButton[12];
        for (int i = 0; i < 12; i++)
        {
            // Four rows of three slots; a click sends OnClickProp to the slot itself.
            GameObject slot = Button(panel, "PropShowButton" + i, null, "OnClickProp", (i % 3 - 1) * 180, 330 - (i / 3) * 190, null, 160, 160);
            // Slot i sits at column i % 3 and row i / 3; slot 7 is column 1, row 2, at (0, -50).
            PropShowButton button = slot.AddComponent<PropShowButton>();
            button.Index = i;
            // The slot gets the same three backgrounds as a PropShow and a 120 container.
            FillPropShow(button, 120);
            missions.AllPropShows[i] = button;
        }
        missions.theLock = Sprite(panel, "Lock", "lock", 0, 0).gameObject;

        GameObject detail = UI(panel, "ShowProp", 0, 0);
        Sprite(detail, "Background", "dialog", 0, 0);
        // The detail pop-up shows the selected prop in a 200 container, 250 above centre.
        missions.CurrentSelectPropShow = MakePropShow(UI(detail, "SelectedProp", 0, 250), 200);
        missions.CurrentMissionPropTitle = Label(detail, "PropName", "", 0, 100);
        missions.CurrentMissionPropDesc = Label(detail, "PropDesc", "", 0, 50);
        GameObject points = UI(detail, "Points", 0, 0);
        missions.CurrentMissionPropPoints = Label(points, "PointsLabel", "", 0, 0);
        missions.CurrentSelectMissionDesc = Label(detail, "MissionDesc", "", 0, -60);
        // The fill sprite sits under its bar: MissionUI hides the bar through the fill's parent.
        GameObject progress = UI(detail, "Progress", 0, -120);
        missions.CurrentSelectMissionProgress = Sprite(progress, "Fill", "progress", 0, 0);
        missions.CurrentSelectMissionProgressLbl = Label(progress, "ProgressLabel", "", 0, 0);
        // The unlock button's gem price label sits inside it, like the fast unlock on the game-end
        // panel.
        GameObject unlock = Button(detail, "UnlockMissionButton", panel, "OnUnlockCurrentMission", 0, -230, "unlockNow", 300);
        Sprite(unlock, "GemIcon", "gem", 90, -30);
        missions.FastUnlockButtonLbl = Label(unlock, "Gems", "", 120, -30);
        Button(detail, "CloseShowPropButton", panel, "OnCloseShowProp", 0, -360, "close");
        missions.ShowProp = detail;
        return missions;
    }

    static SettingUI BuildSettings(GameObject panel)
    {
        SettingUI settings = panel.AddComponent<SettingUI>();
        // The colours marking the selected and the unselected control option.
        settings.OpSelect = Color.green;
        settings.OpUnSelect = Color.gray;
        // The order is setting on, setting off, team on, team off.
        settings.ButtonsBG = new GameObject[4];
        GameObject settingTab = Button(panel, "SettingTab", panel, "OnSetting", -150, H / 2 - 160, "settings", 260);
        settings.ButtonsBG[0] = Sprite(settingTab, "On", "tab_on", 0, 0).gameObject;
        settings.ButtonsBG[1] = Sprite(settingTab, "Off", "tab_off", 0, 0).gameObject;
        GameObject teamTab = Button(panel, "TeamTab", panel, "OnTeam", 150, H / 2 - 160, "team", 260);
        settings.ButtonsBG[2] = Sprite(teamTab, "On", "tab_on", 0, 0).gameObject;
        settings.ButtonsBG[3] = Sprite(teamTab, "Off", "tab_off", 0, 0).gameObject;

        GameObject setting = UI(panel, "SettingFunctions", 0, 0);
        GameObject sound = Button(setting, "SoundButton", panel, "OnSwitchSound", -150, 250, "sound", 240, 120);
        settings.SoundForbid = Label(sound, "Off", T("off"), 0, -40).gameObject;
        GameObject music = Button(setting, "MusicButton", panel, "OnSwitchMusic", 150, 250, "music", 240, 120);
        settings.MusicForbid = Label(music, "Off", T("off"), 0, -40).gameObject;
        Label(setting, "ControlTitle", T("control"), 0, 80);
        // Tilt and touch are options 1 and 2, sending ClickOp1 and ClickOp2. Op1BG and Op2BG are
        // their own sprites.
        GameObject tilt = Button(setting, "TiltButton", panel, "ClickOp1", -150, -40, "tilt", 240, 120);
        settings.Op1BG = tilt.GetComponent<UISprite>();
        settings.Op1OK = Label(tilt, "Selected", T("selected"), 0, -40).gameObject;
        GameObject touch = Button(setting, "TouchButton", panel, "ClickOp2", 150, -40, "touch", 240, 120);
        settings.Op2BG = touch.GetComponent<UISprite>();
        settings.Op2OK = Label(touch, "Selected", T("selected"), 0, -40).gameObject;
        Button(setting, "MoreGameButton", panel, "OnMoreGame", 0, -250, "moreGame", 300);

        GameObject team = UI(panel, "TeamFunctions", 0, 0);
        Label(team, "Credits", T("credits"), 0, 100);
        // Index 0 is the settings page and 1 the team page, the same order as the tabs.
        settings.functions = new GameObject[] { setting, team };
        return settings;
    }

    static RankUI BuildRank(GameObject panel, GameObject common)
    {
        RankUI rank = panel.AddComponent<RankUI>();
        GameObject all = UI(panel, "All", 0, 0);
        rank.All = all;
        GameObject worldTab = Button(all, "WorldRankTab", panel, "ShowWorldRank", -150, H / 2 - 160, "worldRank", 260);
        GameObject friendTab = Button(all, "FriendRankTab", panel, "ShowFriendRank", 150, H / 2 - 160, "friendRank", 260);
        // Each tab holds On at index 0 and Off at 1.
        rank.WorldRankButtonBG = new GameObject[] {
            Sprite(worldTab, "On", "tab_on", 0, 0).gameObject, Sprite(worldTab, "Off", "tab_off", 0, 0).gameObject };
        rank.FriendRankButtonBG = new GameObject[] {
            Sprite(friendTab, "On", "tab_on", 0, 0).gameObject, Sprite(friendTab, "Off", "tab_off", 0, 0).gameObject };
        // Both grids come from Grid at the same spot.
        rank.WorldRankParent = Grid(all, "WorldRank");
        rank.FriendRankParent = Grid(all, "FriendRank");
        // Login and invite share one position.
        rank.LoginButton = Button(all, "RankLoginButton", panel, "OnLoginSocialPlatform", -200, -H / 2 + 260, "login");
        // Invite sends ShowInviteFriendUI to CommonUI.
        rank.InviteButton = Button(all, "InviteFriendsButton", common, "ShowInviteFriendUI", -200, -H / 2 + 260, "invite");
        rank.LogoutButton = Button(all, "LogoutButton", panel, "LogoutSocial", 200, -H / 2 + 360, "logout");
        rank.RefreshButton = Button(all, "RefreshButton", panel, "OnRefresh", 200, -H / 2 + 260, "refresh");

        // The friend rank row prefab; its gift button sends OnGift to the row itself.
        GameObject item = new GameObject("RankItem");
        item.layer = UILayer;
        RankItem rankItem = item.AddComponent<RankItem>();
        rankItem.ranklbl = Label(item, "Rank", "", -280, 0);
        rankItem.icon = UI(item, "Icon", -200, 0).AddComponent<UITexture>();
        rankItem.nameLbl = Label(item, "Name", "", -60, 0);
        rankItem.scorelbl = Label(item, "Score", "", 120, 0);
        rankItem.GiftButton = Button(item, "GiftButton", item, "OnGift", 250, 0, "gift", 120, 80);
        rank.RankItemPrefab = Prefab(item);

        // The world rank row has the plain background and the player's own background at the same
        // spot.
        GameObject world = new GameObject("WorldRankItem");
        world.layer = UILayer;
        WorldRankItem worldItem = world.AddComponent<WorldRankItem>();
        worldItem.BG = Sprite(world, "BG", "row", 0, 0);
        worldItem.MyscoreBG = Sprite(world, "MyScoreBG", "row_me", 0, 0);
        worldItem.ranklbl = Label(world, "Rank", "", -200, 0);
        worldItem.scorelbl = Label(world, "Score", "", 100, 0);
        rank.WorldRankItemPrefab = Prefab(world);
        return rank;
    }

    static UIGrid Grid(GameObject parent, string name)
    {
        // The grid sits 260 below the top edge, with 90-high cells.
        UIGrid grid = UI(parent, name, 0, H / 2 - 260).AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 90;
        return grid;
    }

    static GuideUI BuildGuide(GameObject panel)
    {
        GuideUI guide = panel.AddComponent<GuideUI>();
        // With the overlay at 20, a guided widget at depth 0 raised by 30 reaches 30, above the
        // overlay, and passes Click's depth test.
        guide.GuideDepthOffset = 30;
        // The dark background covers the screen above every widget but the guided ones (raised by
        // GuideDepthOffset), so only those take a click or a touch while it shows.
        UISprite black = Sprite(panel, GuideBlockerName, "white", 0, 0);
        black.color = new Color(0, 0, 0, 0.6f);
        black.depth = GuideBlockerDepth;
        // A W by H collider makes the overlay catch touches anywhere on screen.
        Box(black.gameObject, Vector3.zero, new Vector3(W, H, 1), false);
        guide.guideBlackBG = black.gameObject;
        guide.guideObject = UI(panel, "GuideObject", 0, 0);
        Label(guide.guideObject, "Hint", T("guideHint"), 0, -H / 2 + 300);
        GameObject holder = UI(panel, "GuideArrowHolder", 0, 0);
        // The arrow sits inside its holder, so hiding the holder hides the arrow.
        guide.guideArrow = Sprite(holder, "GuideArrow", "arrow", 0, 0).gameObject.AddComponent<GuideArrow>();
        // The overlay, hint and arrow all start hidden.
        guide.guideBlackBG.SetActive(false);
        guide.guideObject.SetActive(false);
        holder.SetActive(false);
        return guide;
    }

    static void BuildDialogs(GameObject panel)
    {
        DialogUI dialogs = panel.AddComponent<DialogUI>();
        dialogs.infoDialog = UI(panel, "InfoDialog", 0, 0);
        // The info dialog's FadeInUI gets a move vector of 400 up.
        dialogs.infoDialog.AddComponent<FadeInUI>().MoveVector = new Vector3(0, 400, 0);
        Sprite(dialogs.infoDialog, "Background", "dialog", 0, 0);
        dialogs.infoDlgLbl = Label(dialogs.infoDialog, "Message", "", 0, 60);
        Button(dialogs.infoDialog, "CloseInfoButton", panel, "OnCloseInfiDlg", 0, -120, "ok");

        dialogs.Rate = UI(panel, "Rate", 0, 0);
        Sprite(dialogs.Rate, "Background", "dialog", 0, 0);
        Label(dialogs.Rate, "Text", T("rateText"), 0, 150);
        Button(dialogs.Rate, "RateNowButton", panel, "RateNow", 0, 0, "rateNow", 300);
        Button(dialogs.Rate, "NeverRateButton", panel, "NeverRate", 0, -120, "neverRate", 300);
        Button(dialogs.Rate, "CloseRateButton", panel, "CloseRate", 0, -240, "later", 300);

        dialogs.Loading = UI(panel, "Loading", 0, 0);
        // The loading view is a LoadingCircle with its text 80 below.
        dialogs.Loading.AddComponent<LoadingCircle>();
        Label(dialogs.Loading, "Text", T("loading"), 0, -80);
        // The whole dialog panel is raised after all three dialogs exist, so each of their widgets
        // gains 40; nothing here hides them.
        Raise(panel);
    }

    // Pop-ups (the shop, the dialogs) are drawn above the guide's dark background, so they take clicks
    // while a guide shows.
    static void Raise(GameObject popup)
    {
        // A widget at depth 0 becomes 40, above the overlay's 20 and a guided widget's 30. true
        // includes inactive widgets.
        foreach (UIWidget w in popup.GetComponentsInChildren<UIWidget>(true)) w.depth += 2 * GuideBlockerDepth;
    }

    static void BuildCommonGuide(GameObject panel)
    {
        CommonGuide guide = panel.AddComponent<CommonGuide>();
        Sprite(panel, "Background", "dialog", 0, 0);
        guide.GuideTitle = Label(panel, "GuideTitle", "", 0, 250);
        // The guide sprite starts with an empty sprite name.
        guide.GuideSprite = Sprite(panel, "GuideSprite", "", 0, 80);
        guide.GuideDesc = Label(panel, "GuideDesc", "", 0, -80);
        // Continue sends OnContinue to the panel, where CommonGuide sits.
        Button(panel, "GuideContinueButton", panel, "OnContinue", 0, -250, "ok", 300);
    }
}
