// The Unity player's part: each scene the scripts load is built here as its scene file would be,
// with the objects the scripts look up, their serialized fields, the buttons wired to their script
// methods, and the prefabs. There is no art: sprites are blank placeholders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each entry is a character's tag and the suffix of its prefab names. Index i pairs it with
    /// titles[i], and the order is also the order of aiPlayers.
    /// </summary>
    public static readonly string[] characters = { "normal", "almighty", "history", "science", "geography", "sports", "art", "nature" };
    private static readonly string[] titles = { "Rookie", "Genius", "Historian", "Scientist", "Explorer", "Athlete", "Artist", "Ranger" };
    /// <summary>
    /// Built once in register and passed by reference into every build of mainScence, so each round
    /// works with these same MiniPlayer objects.
    /// </summary>
    private static MiniPlayer[] aiPlayers;
    /// <summary>
    /// The four hazard objects, made once in register and handed to each mainScence build.
    /// </summary>
    private static GameObject[] dieList;
    private static GameObject linePrefab;

    /// <summary>
    /// Builds the shared prefabs first, because the scene builders registered after them reference
    /// aiPlayers, dieList and linePrefab. Each registerScene pairs a scene name, spelled as the
    /// scripts load it, with its builder.
    /// </summary>
    public static void register()
    {
        aiPlayers = new MiniPlayer[characters.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            // Tagged with the character name, so a script can find the right prefab by the user's
            // tag. It is stored under a "prefab/" path key in Engine.prefabs.
            GameObject mainPlayer = obj("main_player_" + characters[i], null, characters[i]);
            mainPlayer.AddComponent<SpriteRenderer>();
            mainPlayer.AddComponent<MainPlayer>().title = titles[i];
            mainPlayer.transform.localPosition = new Vector3(0, 0.5f);
            Engine.prefabs["prefab/main_player_" + characters[i]] = mainPlayer;

            GameObject ai = obj("player_" + characters[i], null, characters[i]);
            ai.AddComponent<SpriteRenderer>();
            ai.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.8f);
            // The head starts inactive. Game.describe adds "(you)" only when a script has turned
            // it on.
            GameObject head = obj("head", ai, active: false);
            // set fills MiniPlayer's headSprite and imgSprite fields. The photo is a child of the
            // head, so hiding the head hides the photo too.
            aiPlayers[i] = set(ai.AddComponent<MiniPlayer>(), ("headSprite", head.AddComponent<SpriteRenderer>()), ("imgSprite", obj("photo", head).AddComponent<SpriteRenderer>()));
        }
        // Order elephant, keng, stone, waves. A script that indexes dieList gets them in this
        // order.
        dieList = new GameObject[] { hazard("elephant"), hazard("keng"), hazard("stone"), hazard("waves") };
        linePrefab = obj("line");
        linePrefab.AddComponent<LineRenderer>();

        Engine.registerScene("startScence", startScence);
        Engine.registerScene("loginScence", loginScence);
        Engine.registerScene("mainScence", mainScence);
        Engine.registerScene("playerInfoScence", playerInfoScence);
        Engine.registerScene("playerChangeScence", playerChangeScence);
        // The capital letters matter: EnergyScript loads "ShopScence" under exactly this name.
        Engine.registerScene("ShopScence", shopScence);
        Engine.registerScene("EnergyScence", energyScence);
        Engine.registerScene("shareFailedScence", shareFailedScence);
        Engine.registerScene("ShareBackScence", shareBackScence);
        Engine.registerScene("shareSuccessScence", shareSuccessScence);
    }

    /// <summary>
    /// Each hazard is tagged with its own name and starts at y -6. Its collider is 2.6 by 1.2 and
    /// it carries an AudioSource.
    /// </summary>
    private static GameObject hazard(string tag)
    {
        GameObject hazard = obj(tag, null, tag);
        hazard.AddComponent<SpriteRenderer>();
        hazard.AddComponent<AudioSource>();
        hazard.AddComponent<Collider2D>().size = new Vector2(2.6f, 1.2f);
        hazard.transform.localPosition = new Vector3(0, -6);
        return hazard;
    }

    private static void startScence()
    {
        // The "startPlayer" tag is what EnergyScript.close searches for to refresh this menu's
        // energy and coins.
        GameObject menu = obj("menu", null, "startPlayer");
        menu.AddComponent<AudioSource>();
        // Each name in set must match a field of StarScript or one of its base types. A name found
        // nowhere climbs past object, leaves type null and throws a NullReferenceException.
        StarScript star = menu.AddComponent<StarScript>();
        set(star, ("voiceImage", button("sound", menu, star.voiceSwitch).GetComponent<Image>()),
            ("coinNum", text("coins", menu)), ("userName", text("name", menu)), ("userPhoto", image("photo", menu, false)),
            ("oppertUnity", text("energy", menu)), ("energyTime", text("energyTime", menu)),
            ("userLevel", text("level", menu)), ("userLevelPress", text("levelText", menu)), ("levelPress", image("levelBar", menu)),
            ("playerTitle", text("character", menu)), ("loadTip", text("loadTip", menu)),
            ("cloudLeft", obj("cloudLeft", menu)), ("cloudRight", obj("cloudRight", menu)),
            ("treeLeft", obj("treeLeft", menu)), ("treeRight", obj("treeRight", menu)), ("railing", obj("railing", menu)));
        button("play", menu, star.toMain);
        button("signIn", menu, star.toLogin);
        button("shop", menu, star.openShop);
        button("addEnergy", menu, star.addEnergy);
        button("characters", menu, star.toChangePlayer);
    }

    private static void loginScence()
    {
        GameObject panel = obj("login");
        // The loading overlay starts inactive. LoginScript receives it as loadBg.
        LoginScript login = set(panel.AddComponent<LoginScript>(), ("loadBg", obj("loading", panel, active: false)));
        button("facebook", panel, login.facebookLogin);
        button("google", panel, login.googleLogin);
        button("closeLogin", panel, login.close);
    }

    private static void mainScence()
    {
        // Tagged "main". BaseMain.Start plays this object's AudioSource when audio is on, so the
        // component has to be here.
        GameObject round = obj("main", null, "main");
        round.AddComponent<AudioSource>();
        MainScript main = round.AddComponent<MainScript>();
        // The big number, the tip, the question title, the answer buttons and the coin all start
        // hidden for MainScript to show.
        GameObject bigNum = obj("bigNum", round, active: false);
        bigNum.AddComponent<AudioSource>();
        GameObject questionTip = obj("questionTip", round, active: false);
        text("tip", questionTip);
        GameObject questionTitle = obj("questionTitle", round, active: false);
        GameObject buttons = obj("buttons", round, active: false);
        GameObject coin = obj("coin", round, active: false);
        set(coin.AddComponent<MainCoinScript>(), ("coinText", coin.AddComponent<Text>()));

        // Tagged "revive" and inactive until the round turns it on.
        GameObject revive = obj("revive", round, "revive", false);
        ReviveScript reviveScript = revive.AddComponent<ReviveScript>();
        set(reviveScript, ("closeBtn", button("reviveClose", revive, null).GetComponent<Button>()));
        button("reviveCoins", revive, reviveScript.useCoins);
        button("reviveVideo", revive, reviveScript.showAd);

        GameObject failed = obj("failed", round, active: false);
        // The panel stays inactive until FailedBlackScript.show activates it and fills the two
        // texts.
        FailedBlackScript failedScript = set(failed.AddComponent<FailedBlackScript>(), ("coinDoneSum", text("failedCoins", failed)), ("queDoneCount", text("failedCorrect", failed)));
        button("failedNext", failed, failedScript.toShare);

        GameObject win = obj("win", round, active: false);
        win.AddComponent<AudioSource>();
        WinBlackScript winScript = win.AddComponent<WinBlackScript>();
        GameObject levelPlan = obj("levelPlan", win);
        GameObject group = obj("winGroup", win, active: false);
        Image levelLight = image("winLight", levelPlan);
        // Alpha 0, so the level light starts invisible.
        levelLight.color = new Color(1, 1, 1, 0);
        set(winScript, ("levelText", text("winLevel", levelPlan)), ("levelPressText", text("winLevelText", levelPlan)),
            ("levelPressImg", image("winLevelBar", levelPlan)), ("levelLight", levelLight), ("levelPlan", levelPlan),
            ("winImg", obj("winImg", win)), ("winImgSpeed", 800f), ("group", group),
            ("coinDoneSum", text("winCoins", group)), ("coinDoneAddSum", text("winBonus", group)), ("queDoneCount", text("winCorrect", group)),
            ("time", text("winTime", group)), ("adBtn", button("winVideo", group, winScript.showAd)));
        button("winNext", group, winScript.tip);

        set(main, ("questionNum", image("questionNum", round)), ("befQuestionNum", bigNum.AddComponent<SpriteRenderer>()),
            ("questionTip", questionTip), ("questionContent", text("question", questionTitle)), ("btn_group", buttons),
            ("questionTitle", questionTitle), ("failedBlack", failed), ("winBlack", win), ("reviveGameObj", revive),
            ("coinGameObject", coin), ("initX", new float[] { -2.2f, -1.33f, -0.46f, 0.46f, 1.33f, 2.2f }), ("initY", -3f), ("lineHeight", 0.9f),
            ("aiPlayers", aiPlayers), ("leftButton", button("TRUE", buttons, main.successBtn)), ("rightButton", button("FALSE", buttons, main.wrongBtn)),
            ("dieList", dieList), ("dieSpeed", 6f), ("speed", 3f));
    }

    private static void playerInfoScence()
    {
        GameObject info = obj("info");
        info.AddComponent<AudioSource>();
        PlayerInfoScript infoScript = info.AddComponent<PlayerInfoScript>();
        set(infoScript, ("bg", obj("bg", info)), ("s", obj("point")), ("answer", text("answer", info)), ("correct", text("correct", info)),
            ("rounds", text("rounds", info)), ("win", text("win", info)), ("lost", text("lost", info)), ("victories", text("victories", info)),
            ("userName", text("name", info)), ("userPhoto", image("photo", info, false)), ("linePrefab", linePrefab),
            ("cloudLeft", obj("cloudLeft", info)), ("cloudRight", obj("cloudRight", info)), ("treeLeft", obj("treeLeft", info)), ("treeRight", obj("treeRight", info)));
        button("home", info, infoScript.toHome);
    }

    private static void playerChangeScence()
    {
        // Tagged "playerChange" and given the AudioSource its script may play.
        GameObject change = obj("playerChange", null, "playerChange");
        change.AddComponent<AudioSource>();
        PlayerChangeScript changeScript = change.AddComponent<PlayerChangeScript>();
        GameObject buy = button("buy", change, null);
        // The buy button starts with the sprite loaded from Resources at "Pic/using".
        buy.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/using");
        set(changeScript, ("title", text("title", change)), ("coins", text("coins", change)), ("buyObj", buy),
            ("desc", text("desc", change)), ("cloudLeft", obj("cloudLeft", change)), ("cloudRight", obj("cloudRight", change)),
            ("treeLeft", obj("treeLeft", change)), ("treeRight", obj("treeRight", change)));
        // One button per character, named by its tag and tagged "playerChangeChil", with no click
        // listener of its own. Each gets a label, its title and a "lock" child.
        for (int i = 0; i < characters.Length; i++)
        {
            GameObject character = button(characters[i], change, null);
            character.tag = "playerChangeChil";
            set(character.AddComponent<PlayerChangePlayerScript>(), ("text", text("label", character)), ("title", titles[i]), ("unlockObj", obj("lock", character)));
        }
        button("home", change, changeScript.toHome);
        button("shop", change, changeScript.openShop);
    }

    private static void shopScence()
    {
        GameObject shop = obj("shop", null, "shop");
        ShopScript shopScript = shop.AddComponent<ShopScript>();
        // skus and fields are parallel: index i pairs a product with the ShopScript field that
        // receives its Text.
        string[] skus = { "100coins", "500coins", "1000coins", "5000coins" };
        string[] fields = { "btn100", "btn500", "btn1000", "btn5000" };
        for (int i = 0; i < skus.Length; i++)
        {
            GameObject buy = button(skus[i], shop, null);
            ShopBuyScript buyScript = set(buy.AddComponent<ShopBuyScript>(), ("sku", skus[i]));
            buy.GetComponent<Button>().onClick.AddListener(buyScript.buy);
            set(shopScript, (fields[i], buy.AddComponent<Text>()));
        }
        button("closeShop", shop, shopScript.close);
    }

    private static void energyScence()
    {
        // EnergyScript.openShop passes transform.tag to setShopTag, so "energy" is what the shop
        // records as its opener.
        GameObject energy = obj("energyPanel", null, "energy");
        EnergyScript energyScript = set(energy.AddComponent<EnergyScript>(), ("coins", text("energyCoins", energy)));
        button("refill", energy, energyScript.useCoins);
        button("closeEnergy", energy, energyScript.close);
    }

    private static void shareFailedScence()
    {
        GameObject page = obj("shareFailed");
        page.AddComponent<AudioSource>();
        ShareScript shareScript = page.AddComponent<ShareScript>();
        GameObject signIn = obj("signInRow", page);
        // The google button gets its listener added below, once its script exists and has received
        // the page.
        GameObject google = button("google", signIn, null);
        set(google.AddComponent<ShareFailedGoogleScript>(), ("gameObject", page));
        google.GetComponent<Button>().onClick.AddListener(google.GetComponent<ShareFailedGoogleScript>().login);
        button("facebook", signIn, shareScript.fbLogin);
        set(shareScript, ("question", text("question", page)), ("loginObj", signIn), ("loadBg", obj("loading", page, active: false)));
        // The home button's object is kept and passed to ShareFailedScript.
        GameObject home = button("home", page, shareScript.toIndex);
        button("playAgain", page, shareScript.toMain);
        GameObject share = button("share", page, null);
        ShareFailedScript shareFailed = set(share.AddComponent<ShareFailedScript>(), ("shareTransform", shareArea(page)), ("home", home));
        share.GetComponent<Button>().onClick.AddListener(shareFailed.share);
    }

    private static void shareBackScence()
    {
        GameObject page = obj("shareBack");
        page.AddComponent<AudioSource>();
        ShareBackScript back = set(page.AddComponent<ShareBackScript>(), ("question", text("question", page)), ("questionDown", text("answer", page)), ("result", image("result", page)));
        button("playAgain", page, back.toMain);
        button("home", page, back.toHome);
    }

    private static void shareSuccessScence()
    {
        GameObject page = obj("shareSuccess");
        page.AddComponent<AudioSource>();
        ShareSuccessScript success = page.AddComponent<ShareSuccessScript>();
        set(success, ("question1", text("question1", page)), ("question2", text("question2", page)), ("question3", text("question3", page)),
            ("question4", text("question4", page)), ("question5", text("question5", page)), ("shareTransform", shareArea(page)),
            ("bg", image("bg", page)), ("homeBtn", button("home", page, success.home)), ("userName", text("name", page)), ("userPhoto", image("photo", page, false)));
        button("share", page, success.share);
        button("playAgain", page, success.toMain);
    }

    /// <summary>
    /// A RectTransform 1000 units tall, from -500 to 500 in y, spanning the screen width.
    /// </summary>
    private static RectTransform shareArea(GameObject page)
    {
        RectTransform area = obj("shareArea", page).AddComponent<RectTransform>();
        area.rect = new Rect(0, -500, Screen.width, 1000);
        return area;
    }

    /// <summary>
    /// Defaults make an untagged, active root. A null parent leaves the object at the root, and
    /// SetActive comes last so the active state is the final thing applied.
    /// </summary>
    private static GameObject obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        gameObject.transform.parent = parent?.transform;
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Text text(string name, GameObject parent)
    {
        return obj(name, parent).AddComponent<Text>();
    }

    private static Image image(string name, GameObject parent, bool active = true)
    {
        return obj(name, parent, active: active).AddComponent<Image>();
    }

    /// <summary>
    /// Always adds an Image and a Button. A null onClick leaves the listener to the caller or to
    /// the script that receives the button.
    /// </summary>
    private static GameObject button(string name, GameObject parent, Action onClick)
    {
        GameObject gameObject = obj(name, parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return gameObject;
    }

    // Sets a script's serialized fields, as the scene file does.
    private static T set<T>(T target, params (string name, object value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            Type type = target.GetType();
            // With DeclaredOnly each type is searched on its own, and private fields of a base
            // class never show through a derived Type. The loop therefore climbs BaseType until it
            // reaches the class that declares the name.
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
            {
                type = type.BaseType;
            }
            type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
        }
        return target;
    }
}
