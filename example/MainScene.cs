/*
 * Builds the whole game scene in code, in a fixed order. It makes the root objects and an inactive
 * prefab root, then the start screen, the ship with its GameManager, fisher and hero, the
 * counters, the bird and the input, then the prefabs, and only after that wires the references
 * between them. BuildSkills and BuildMenu add the two skill groups and the menu; the menu rows
 * read the crew prefabs and hand their names on as save names. Every object comes from Make, which
 * parents it and sets its anchored position, and Text, Fill, Arrow, MakeButton and AddButton each
 * add one component on top.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene that Unity would load: every object, its components and their wiring. Names,
/// speeds, costs and rises are plain scene data. Start runs in the order the behaviours are made.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// References are assigned straight after each AddComponent, and everything is built before the
    /// first frame runs, so Start methods see fully wired fields.
    /// </summary>
    public static void Build(string sceneName)
    {
        // A null parent makes a root object, since Make passes it on to SetParent.
        GameObject cameraObject = Make("Main Camera", null);
        cameraObject.tag = "MainCamera";
        // LeaderBoards sits on the tagged camera root rather than under the canvas.
        cameraObject.AddComponent<LeaderBoards>();
        // An AdsManager is only made when the static instance is null, so a scene that is built
        // again does not add a second one.
        if (AdsManager.instance == null)
        {
            Make("AdsManager", null).AddComponent<AdsManager>();
        }

        Transform canvas = Make("Canvas", null).transform;
        Transform prefabs = Make("Prefabs", null).transform;
        // Set inactive before any child is added, so no prefab below it is ever active in the
        // hierarchy.
        prefabs.gameObject.SetActive(false);

        // The start screen: a parent with a child holding Startup and the Play button.
        Transform startScreen = Make("StartScreen", canvas).transform;
        // The Play listener is bound to this Startup instance, so the component must exist before
        // the button is made under it.
        Startup startup = Make("Startup", startScreen).AddComponent<Startup>();
        MakeButton("Play", startup.transform, startup.Play);

        // The ship starts off screen to the right; Play slides it in.
        GameObject ship = Make("Ship", canvas, 1300, 0);
        // The GameManager lives on the ship object itself; the same ship transform is later given
        // to the fisher, Startup and both skill groups.
        GameManager manager = ship.AddComponent<GameManager>();
        GameObject fisherObject = Make("Fisher", ship.transform, 300, -200);
        // The shown image and the fisher's frameNormal come from separate Art calls, so they are
        // two Sprite objects with one name.
        fisherObject.AddComponent<Image>().sprite = Art("fisher_normal");
        FisherGuy fisher = fisherObject.AddComponent<FisherGuy>();
        // Positions are relative to the ship: with the ship at (1300, 0), the hero sits at (1150,
        // -270) on the canvas.
        GameObject heroObject = Make("Hero", ship.transform, -150, -270);
        heroObject.tag = "Hero";
        heroObject.AddComponent<Image>().sprite = Art("hero_normal");
        Hero hero = heroObject.AddComponent<Hero>();

        GameObject spawnerObject = Make("CoinSpawner", canvas, 0, 730);
        CoinSpawner coinSpawner = spawnerObject.AddComponent<CoinSpawner>();
        // Each counter is a CanvasGroup, so its alpha fades the text under it; the host treats an
        // alpha of 0 as hidden.
        coinSpawner.coinCanvas = Make("CoinCounter", spawnerObject.transform).AddComponent<CanvasGroup>();
        coinSpawner.gemCanvas = Make("GemCounter", spawnerObject.transform).AddComponent<CanvasGroup>();
        // The texts are parented to the group transforms, so the groups must be made first.
        coinSpawner.coinText = Text("Coins", coinSpawner.coinCanvas.transform);
        coinSpawner.gemText = Text("Gems", coinSpawner.gemCanvas.transform);

        GameObject birdObject = Make("MoneyBird", canvas);
        birdObject.AddComponent<CanvasGroup>();
        birdObject.AddComponent<Animator>();
        MoneyBird bird = birdObject.AddComponent<MoneyBird>();
        bird.coins = coinSpawner;
        // The two controllers differ only by name; the bird gets them as original and mirror.
        bird.original = new RuntimeAnimatorController { name = "bird_right" };
        bird.mirror = new RuntimeAnimatorController { name = "bird_left" };
        // The whole bird is the button; it has no Image, so the host lists it without a sprite
        // name.
        AddButton(birdObject, bird.onClick);

        Make("InputTouch", canvas).AddComponent<InputTouch>();

        // Prefabs live under an inactive root, so they get no lifecycle until copied.
        GameObject[] enemies = { MakeEnemy("Crab", prefabs, false, false, false), MakeEnemy("Squid", prefabs, false, false, false) };
        // The boss flag makes MakeEnemy give the Kraken 240 by 195 frames instead of 160 by 130.
        GameObject[] bosses = { MakeEnemy("Kraken", prefabs, true, false, false) };
        // One cannonball prefab is shared as munition by all three crew members.
        GameObject munition = Make("Cannonball", prefabs);
        munition.AddComponent<Image>().sprite = Art("cannonball");
        // The array order fixes pirateNumber in BuildMenu: Gunner 1, Bomber 2, Cook 3.
        GameObject[] crew =
        {
            MakeCrew("Gunner", prefabs, munition, -350, -250, 1f, true, false),
            MakeCrew("Bomber", prefabs, munition, -450, -200, 2f, false, true),
            MakeCrew("Cook", prefabs, munition, -550, -250, 1.5f, false, false)
        };
        // A text with its own CanvasGroup, handed to the hero as damageTextPrefab.
        GameObject damageText = Make("Damage", prefabs);
        damageText.AddComponent<TextMeshProUGUI>();
        damageText.AddComponent<CanvasGroup>();
        damageText.AddComponent<DamageText>();
        // MakeCoin lowercases the name for the art, so these get the sprites coin and gem.
        coinSpawner.coinPrefab = MakeCoin("Coin", prefabs);
        coinSpawner.gemPrefab = MakeCoin("Gem", prefabs);
        GameObject shadow = Make("ShadowClone", prefabs);
        // The tag lets the clone be found by tag; both skill groups get this object as their
        // shadow prefab.
        shadow.tag = "ShadowClone";
        shadow.AddComponent<Image>();
        ShadowClone clone = shadow.AddComponent<ShadowClone>();
        clone.frameNormal = Art("shadow_normal");
        clone.frameAttack = Art("shadow_attack");

        manager.fisher = fisher;
        manager.levelText = Text("Level", ship.transform);
        manager.bird = bird;
        manager.crew = crew;
        manager.enemys = enemies;
        manager.bosses = bosses;
        // The gold creep and the guardian are built through MakeEnemy like the other enemies; the
        // guardian sets the boss flag as well, so it also gets the large frames.
        manager.goldCreep = MakeEnemy("Gold Skull", prefabs, false, false, true);
        manager.guardian = MakeEnemy("Guardian", prefabs, true, true, false);
        // Listeners are bound while the buttons are active; they are hidden right after, and the
        // host can only click shown buttons.
        manager.fightButtonn = MakeButton("Fight", ship.transform, manager.FightBoss).gameObject;
        manager.retreatButton = MakeButton("Retreat", ship.transform, manager.RetreatBoss).gameObject;
        manager.fightButtonn.SetActive(false);
        manager.retreatButton.SetActive(false);
        fisher.coinSpawner = coinSpawner;
        fisher.ship = ship.transform;
        fisher.frameNormal = Art("fisher_normal");
        fisher.frameThrow = Art("fisher_throw");
        // The line is a child of the fisher, so it moves with the fisher.
        fisher.line = Make("Line", fisherObject.transform).transform;
        hero.manager = manager;
        hero.frameNormal = Art("hero_normal");
        hero.frameAttack = Art("hero_attack");
        // Only the transform of the damage text prefab is kept.
        hero.damageTextPrefab = damageText.transform;
        startup.ship = ship.transform;

        // Runs after the prefabs exist, because both skill groups need the shadow clone.
        BuildSkills(canvas, shadow, ship.transform);
        // Needs the finished crew array, since each crew upgrade row reads the pirate name from
        // its prefab.
        startup.menu = BuildMenu(canvas, manager, crew);

        GameObject cloud = Make("Cloud", canvas, 200, 450);
        cloud.AddComponent<Cloud>();
        GameObject lowCloud = Make("Low Cloud", canvas, 700, 300);
        // Only the low cloud sets staticY; the upper cloud keeps the default.
        lowCloud.AddComponent<Cloud>().staticY = true;
        Make("Shark", canvas, 0, -800).AddComponent<Shark>();
        // The two waves differ only in the left flag and their height.
        Make("Wave Left", canvas, 0, -600).AddComponent<Wave>().left = true;
        Make("Wave Right", canvas, 0, -650).AddComponent<Wave>().left = false;

        // Made last: ComeBack raises its event in its own Start, after the listeners have started.
        Make("ComeBack", null).AddComponent<ComeBack>();
    }

    /// <summary>The skills panel and the skill bar stay active: they must hear ComeBack at start.</summary>
    private static void BuildSkills(Transform canvas, GameObject shadow, RectTransform ship)
    {
        // The panel holds five skill buttons, each with a fill image and a time text parented to
        // that button.
        Transform panel = Make("Skills", canvas).transform;
        Skills skills = panel.gameObject.AddComponent<Skills>();
        skills.shadowPrefab = shadow;
        skills.ship = ship;
        skills.buttonShadow = MakeButton("Shadow", panel, skills.SpawnShadow);
        skills.imageShadowCD = Fill("ShadowCD", skills.buttonShadow.transform);
        skills.textShadow = Text("ShadowTime", skills.buttonShadow.transform);
        skills.buttonCrewDamage = MakeButton("CrewDamage", panel, skills.BoostCrewDamage);
        skills.imageCrewDamageCD = Fill("CrewDamageCD", skills.buttonCrewDamage.transform);
        skills.textCrewDamage = Text("CrewDamageTime", skills.buttonCrewDamage.transform);
        skills.buttonCrewSpeed = MakeButton("CrewSpeed", panel, skills.BoostCrewSpeed);
        skills.imageCrewSpeedCD = Fill("CrewSpeedCD", skills.buttonCrewSpeed.transform);
        skills.textCrewSpeed = Text("CrewSpeedTime", skills.buttonCrewSpeed.transform);
        skills.buttonTapDamage = MakeButton("TapDamage", panel, skills.BoostTapDamage);
        skills.imageTapDamageCD = Fill("TapDamageCD", skills.buttonTapDamage.transform);
        skills.textTapDamage = Text("TapDamageTime", skills.buttonTapDamage.transform);
        skills.buttonCoinBoost = MakeButton("CoinBoost", panel, skills.BoostCoinDrop);
        skills.imageCoinBoostCD = Fill("CoinBoostCD", skills.buttonCoinBoost.transform);
        skills.textCoinBoost = Text("CoinBoostTime", skills.buttonCoinBoost.transform);

        // The skill bar is a second group of skills, built from the same shadow prefab and ship.
        Transform bar = Make("SkillBar", canvas).transform;
        GameObject shadowButton = Make("ShadowSkill", bar);
        ShadowSkill shadowSkill = shadowButton.AddComponent<ShadowSkill>();
        shadowSkill.shadowPrefab = shadow;
        shadowSkill.ship = ship;
        shadowSkill.saveName = "Shadow";
        // Only the shadow skill has a cooldown of 600; the duration of 30 matches the ValueSkills
        // below.
        shadowSkill.baseCooldown = 600;
        shadowSkill.baseDuration = 30;
        shadowSkill.button = shadowButton.AddComponent<CanvasGroup>();
        shadowSkill.image = Fill("ShadowSkillCD", shadowButton.transform);
        shadowSkill.text = Text("ShadowSkillTime", shadowButton.transform);
        AddButton(shadowButton, shadowSkill.Spawn);
        // These two arrays are read in pairs by index, CrewDPS with 600 and CrewIAS with 1800, so
        // they must keep the same length and order.
        string[] names = { "CrewDPS", "CrewIAS", "TapDamage", "Coin", "Gem" };
        float[] cooldowns = { 600, 1800, 1200, 1200, 1200 };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject button = Make(names[i] + "Skill", bar);
            ValueSkill skill = button.AddComponent<ValueSkill>();
            // The same five names, after Shadow, name the SkillUpgrade rows in BuildMenu.
            skill.saveName = names[i];
            skill.baseCooldown = cooldowns[i];
            skill.baseDuration = 30;
            // The CanvasGroup sits on the button's own object; the host's click check walks from
            // that object upward, so this group alone can lock the button.
            skill.button = button.AddComponent<CanvasGroup>();
            skill.image = Fill(names[i] + "SkillCD", button.transform);
            skill.text = Text(names[i] + "SkillTime", button.transform);
            // The button listener calls this skill instance's Spawn.
            AddButton(button, skill.Spawn);
        }
    }

    /// <summary>The menu, hidden until Startup shows it: links, coin upgrades, withdrawal and relics.</summary>
    private static GameObject BuildMenu(Transform canvas, GameManager manager, GameObject[] crew)
    {
        GameObject menuObject = Make("Menu", canvas);
        Menu menu = menuObject.AddComponent<Menu>();
        LinkOpener links = menuObject.AddComponent<LinkOpener>();
        menu.musicOn = Art("music_on");
        menu.musicOff = Art("music_off");
        // The Image kept here is the one MakeButton added, so the menu can swap the musicOn and
        // musicOff sprites on the Music button.
        menu.musicToggle = MakeButton("Music", menuObject.transform, menu.toggleMusic).GetComponent<Image>();
        MakeButton("Leaderboards", menuObject.transform, menu.showLeaderboards);
        MakeButton("Facebook", menuObject.transform, menu.openFacebook);
        MakeButton("Appstore", menuObject.transform, menu.openAppstore);
        MakeButton("Rate", menuObject.transform, menu.rateApp);

        Transform upgrades = Make("Upgrades", menuObject.transform).transform;
        GameObject heroRow = Make("HeroUpgrade", upgrades);
        PirateUpgrade pirate = heroRow.AddComponent<PirateUpgrade>();
        pirate.button = MakeButton("BuyHero", heroRow.transform, pirate.Purchase);
        pirate.costsText = Text("HeroCost", heroRow.transform);
        pirate.descriptionText = Text("HeroDescription", heroRow.transform);
        pirate.levelText = Text("HeroLevel", heroRow.transform);
        pirate.damageText = Text("HeroNext", heroRow.transform);
        // Arrow hides itself when made; the row's ReadyArrow object starts out hidden.
        pirate.arrow = Arrow("HeroArrow", heroRow.transform);

        for (int i = 0; i < crew.Length; i++)
        {
            // GetComponent works on the inactive prefab, so the name set in MakeCrew is read here.
            string pirateName = crew[i].GetComponent<CrewMember>().pirateName;
            GameObject row = Make(pirateName + "Upgrade", upgrades);
            CrewUpgrade upgrade = row.AddComponent<CrewUpgrade>();
            upgrade.manager = manager;
            upgrade.pirateName = pirateName;
            // The index is one-based here: the Gunner row gets 1.
            upgrade.pirateNumber = i + 1;
            upgrade.purchaseButton = MakeButton("Buy" + pirateName, row.transform, upgrade.Purchase);
            upgrade.costsText = Text(pirateName + "Cost", row.transform);
            upgrade.descriptionText = Text(pirateName + "Description", row.transform);
            upgrade.levelText = Text(pirateName + "Level", row.transform);
            upgrade.damageText = Text(pirateName + "Next", row.transform);
            upgrade.arrow = Arrow(pirateName + "Arrow", row.transform);
        }

        // Read in pairs by index with skillTexts; the two arrays must stay the same length.
        string[] skills = { "Shadow", "CrewDPS", "CrewIAS", "TapDamage", "Coin", "Gem" };
        string[] skillTexts = { "Shadow clone damage", "Crew damage boost", "Crew speed boost", "Tap damage boost", "Coin boost", "Gem boost" };
        for (int i = 0; i < skills.Length; i++)
        {
            GameObject row = Make(skills[i] + "Upgrade", upgrades);
            SkillUpgrade upgrade = row.AddComponent<SkillUpgrade>();
            upgrade.saveName = skills[i];
            upgrade.risePerLevel = 0.5f;
            upgrade.description = skillTexts[i];
            // Costs climb by 500 per row: Shadow 500, CrewDPS 1000, up to Gem 3000.
            upgrade.baseCosts = 500 * (i + 1);
            upgrade.button = MakeButton("Buy" + skills[i], row.transform, upgrade.Purchase);
            upgrade.costsText = Text(skills[i] + "Cost", row.transform);
            upgrade.descriptionText = Text(skills[i] + "Description", row.transform);
            upgrade.levelText = Text(skills[i] + "Level", row.transform);
            upgrade.damageText = Text(skills[i] + "Next", row.transform);
            upgrade.arrow = Arrow(skills[i] + "Arrow", row.transform);
        }

        GameObject withdrawRow = Make("Withdrawal", menuObject.transform);
        Withdrawel withdrawel = withdrawRow.AddComponent<Withdrawel>();
        // The withdrawal row gets the upgrades container as its popup.
        withdrawel.popup = upgrades;
        withdrawel.button = MakeButton("Withdraw", withdrawRow.transform, withdrawel.Purchase);
        withdrawel.descriptionText = Text("WithdrawDescription", withdrawRow.transform);

        Transform relics = Make("Relics", menuObject.transform).transform;
        // relicNames, rises and maxLevels are read in threes by index and must stay the same
        // length; GoldDrop, for example, rises 0.1 with a maximum level of 25.
        string[] relicNames = { "CrewDPSRelic", "GameSpeed", "GoldDrop", "SkullGoldDrop", "GuardianSpawn", "GoldCreepSpawn", "SkillCD", "SkillDurationRelic" };
        float[] rises = { 0.1f, 0.1f, 0.1f, 0.1f, 0.01f, 0.01f, 0.05f, 0.05f };
        int[] maxLevels = { 10, 10, 25, 25, 10, 10, 10, 10 };
        for (int i = 0; i < relicNames.Length; i++)
        {
            GameObject row = Make(relicNames[i] + "Relic", relics);
            RelicUpgrades relic = row.AddComponent<RelicUpgrades>();
            relic.saveName = relicNames[i];
            relic.risePerLevel = rises[i];
            relic.description = relicNames[i] + " boost";
            relic.maxLevel = maxLevels[i];
            // Cycles 0, 1, 2 by position: CrewDPSRelic 0, GameSpeed 1, GoldDrop 2, SkullGoldDrop
            // 0, and so on up to SkillDurationRelic 1.
            relic.riseBehaviour = i % 3;
            relic.button = MakeButton("Buy" + relicNames[i], row.transform, relic.Purchase);
            relic.costsText = Text(relicNames[i] + "Cost", row.transform);
            relic.descriptionText = Text(relicNames[i] + "Description", row.transform);
            relic.levelText = Text(relicNames[i] + "Level", row.transform);
            relic.damageText = Text(relicNames[i] + "Next", row.transform);
            // The image is a sibling of its row under Relics, not a child of it.
            GameObject image = Make(relicNames[i] + "Image", relics);
            image.AddComponent<Image>().sprite = Art(relicNames[i]);
            image.AddComponent<RelicImage>().listenName = relicNames[i];
        }
        // Hidden only after every row is built and wired; Startup keeps the object to show it
        // later.
        menuObject.SetActive(false);
        return menuObject;
    }

    private static GameObject MakeEnemy(string enemyName, Transform parent, bool boss, bool guardian, bool goldCreep)
    {
        GameObject go = Make(enemyName, parent);
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.enemyName = enemyName;
        enemy.isBoss = boss;
        enemy.isGuardian = guardian;
        enemy.isGoldCreep = goldCreep;
        // Both frames get the same size, so swapping between them keeps the enemy's size.
        enemy.normalFrame = new Sprite(enemyName + "_normal", boss ? 240 : 160, boss ? 195 : 130);
        enemy.attackFrame = new Sprite(enemyName + "_attack", boss ? 240 : 160, boss ? 195 : 130);
        enemy.img = Make("Img", go.transform).transform;
        // The image starts with the very normalFrame object, not a copy made by Art.
        enemy.img.gameObject.AddComponent<Image>().sprite = enemy.normalFrame;
        enemy.nameText = Text("EnemyName", go.transform);
        enemy.lifeBar = Make("LifeBar", go.transform);
        enemy.life = Fill("Life", enemy.lifeBar.transform);
        enemy.lifeText = Text("EnemyHealth", enemy.lifeBar.transform);
        enemy.timeBar = Make("TimeBar", go.transform);
        enemy.time = Fill("Time", enemy.timeBar.transform);
        enemy.timeText = Text("BossTime", enemy.timeBar.transform);
        // Both bars start hidden under the enemy.
        enemy.lifeBar.SetActive(false);
        enemy.timeBar.SetActive(false);
        return go;
    }

    private static GameObject MakeCrew(string pirateName, Transform parent, GameObject munition, float x, float y, float attackSpeed, bool straight, bool rotate)
    {
        GameObject go = Make(pirateName, parent, x, y);
        // The image sprite and frameNormal come from separate Art calls with the same name.
        go.AddComponent<Image>().sprite = Art(pirateName + "_normal");
        CrewMember member = go.AddComponent<CrewMember>();
        member.pirateName = pirateName;
        member.munitionPrefab = munition;
        // The spawn point is a child at (50, 50), so shots start relative to the crew member.
        member.munitionSpawnpoint = Make("SpawnPoint", go.transform, 50, 50).transform;
        member.frameNormal = Art(pirateName + "_normal");
        member.frameAttack = Art(pirateName + "_attack");
        member.attackSpeed = attackSpeed;
        member.streight = straight;
        member.rotate = rotate;
        return go;
    }

    private static RectTransform MakeCoin(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        // Coin becomes coin, so sprite names are lowercase while object names are not.
        go.AddComponent<Image>().sprite = Art(name.ToLowerInvariant());
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Coin>();
        return go.transform;
    }

    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local values; a null parent leaves a root object.
        go.transform.SetParent(parent, false);
        // Set after parenting, so the position is relative to the parent: Fisher at (300, -200)
        // under a ship at (1300, 0).
        go.transform.anchoredPosition = new Vector2(x, y);
        return go;
    }

    private static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static Image Fill(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Image>();
    }

    private static GameObject Arrow(string name, Transform parent)
    {
        GameObject arrow = Make(name, parent);
        arrow.AddComponent<ReadyArrow>();
        // The arrow starts hidden after its ReadyArrow is added.
        arrow.SetActive(false);
        return arrow;
    }

    private static Button MakeButton(string name, Transform parent, Action onClick)
    {
        GameObject go = Make(name, parent);
        // The Image comes before the Button; this Image has no sprite, so the host shows no sprite
        // name for such buttons.
        go.AddComponent<Image>();
        return AddButton(go, onClick);
    }

    private static Button AddButton(GameObject go, Action onClick)
    {
        Button button = go.AddComponent<Button>();
        // The listener is the delegate passed in, bound to the component instance at build time.
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Missing art is a blank placeholder with a name.</summary>
    private static Sprite Art(string name)
    {
        // Each call makes a new Sprite, so two calls with one name give distinct objects that
        // share only the name and the 100 by 100 size.
        return new Sprite(name, 100, 100);
    }
}
