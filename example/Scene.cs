// Plays Unity's part: builds the objects that the game's scene would hold and wires them as the scene file does.
// Blank placeholders stand where Unity would hold art: materials, carts, map parts, sprites.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
  /// <summary>
  /// Each name becomes a blank material named SimpleCitizens_ plus the name, kept in this order in
  /// gc.playerSkins.
  /// </summary>
  static readonly string[] characters = {
    "Tourist_Black", "ShopKeeper_White", "Runner_White", "Racer_Black", "Nerd_Black", "Mountie_Brown", "Luchador_Brown", "Hippie_White",
    "Grandpa_White", "Grandma_White", "Footballer_Black", "Emo_Black", "Clown_White", "Cheerleader_White", "Biker_White"
  };
  /// <summary>
  /// Each name becomes an empty prefab of that name in gc.carts, in this order.
  /// </summary>
  static readonly string[] carts = { "Charcoal", "Iron", "Redstone", "Gold", "Lazurite", "Diamond" };

  // Loads the scene as Unity does: Awake and OnEnable for the active objects, then one frame.
  public static GameController Load() {
    // This must come first: it removes the previous scene's root objects and turns loading on, so
    // components added below wake only at Loaded(), with all their fields set.
    UnityHost.Load();
    // StatsCollector is added in the constructor, ahead of GameController, PlayerController and
    // MapController, and components wake in the order they were added, so its Awake runs first.
    var game = new GameObject("Game", typeof(StatsCollector));
    var gc = game.AddComponent<GameController>();
    new GameObject("GBNHZshow", typeof(GBNHZshow));

    // The player starts hidden; its Player tag is what Coin checks, and its Collider is what the
    // touch command passes to OnTriggerEnter.
    var player = Hidden(new GameObject("Player", typeof(Collider)) { tag = "Player" });
    gc.playerContainer = player;
    gc.playerInContainer = Child(player, "Cart holder", typeof(Animator));
    var model = Child(player, "Character", typeof(SkinnedMeshRenderer), typeof(Animator));
    gc.playerSkin = model.AddComponent<SimpleCitizenMaterialController>();
    Set(gc.playerSkin, "meshRenderer", model.GetComponent<SkinnedMeshRenderer>());
    // Every private instance field of SimpleCitizenMaterialController whose name ends in Mesh gets
    // a hidden child of the same name, so a new field of that kind is filled without a change
    // here.
    foreach (var field in typeof(SimpleCitizenMaterialController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
      if (field.Name.EndsWith("Mesh")) field.SetValue(gc.playerSkin, Hidden(Child(model, field.Name)));
    }
    gc.playerSkins = System.Array.ConvertAll(characters, c => new Material { name = "SimpleCitizens_" + c });
    gc.carts = System.Array.ConvertAll(carts, c => (Object)UnityHost.Prefab(c));

    var canvas = new GameObject("Canvas");
    gc.startMenuBackground = Child(canvas, "startMenuBackground");
    // This menu is left active, unlike the menus below, which start hidden.
    gc.startMenu = Child(canvas, "startMenu");
    gc.bestRaceText = Label(gc.startMenu, "bestRaceText");
    gc.totalTriesText = Label(gc.startMenu, "totalTriesText");
    gc.gainedText = Label(gc.startMenu, "gainedText");

    gc.gameMenu = Hidden(Child(canvas, "gameMenu"));
    gc.gameDistanceText = Label(gc.gameMenu, "gameDistanceText");
    gc.gameMoneyText = Label(gc.gameMenu, "gameMoneyText");

    gc.pauseMenu = Hidden(Child(canvas, "pauseMenu"));
    gc.resultMenu = Hidden(Child(canvas, "resultMenu"));
    gc.resultDistance = Label(gc.resultMenu, "resultDistance");
    gc.resultGained = Label(gc.resultMenu, "resultGained");
    gc.resultDistanceBonus = Label(gc.resultMenu, "resultDistanceBonus");
    gc.resultPercent = Label(gc.resultMenu, "resultPercent");
    gc.resultMoney = Label(gc.resultMenu, "resultMoney");
    gc.resultUseContinue = Child(gc.resultMenu, "resultUseContinue");
    gc.resultUseContinueCount = Label(gc.resultUseContinue, "resultUseContinueCount");

    gc.marketMenu = Hidden(Child(canvas, "marketMenu"));
    gc.burstMenu = Hidden(Child(canvas, "burstMenu"));
    // Because it is hidden, its Tutorial component is not woken at Loaded(); its Awake runs the
    // first time the tutorial is shown.
    gc.tutorial = Hidden(Child(canvas, "tutorial", typeof(Tutorial)));

    // Each sound is its own root object, set into the public GameController field of the same
    // name; only the menu and game sounds loop.
    foreach (var field in new[] { "menuSound", "gameSound", "coinSound", "crashSound", "jumpSound", "landingSound" }) {
      var sound = new GameObject(field).AddComponent<AudioSource>();
      sound.loop = field == "menuSound" || field == "gameSound";
      typeof(GameController).GetField(field).SetValue(gc, sound);
    }

    // It is added after GameController, so it wakes after it at Loaded().
    gc.pc = game.AddComponent<PlayerController>();
    gc.pc.playerContainer = player;
    gc.pc.horizontalAnimator = gc.playerInContainer.GetComponent<Animator>();
    gc.pc.verticalAnimator = model.GetComponent<Animator>();
    gc.pc.jumpCooldownSprite = Child(gc.gameMenu, "jumpCooldownSprite", typeof(Image)).GetComponent<Image>();

    gc.mc = game.AddComponent<MapController>();
    Set(gc.mc, "player", player);
    Set(gc.mc, "mapContainer", new GameObject("Map"));
    Set(gc.mc, "mapForests", new Object[] { Part("Forest 1", MapPart.MapType.Forest), Part("Forest 2", MapPart.MapType.Forest) });
    Set(gc.mc, "mapCaves", new Object[] { Part("Cave 1", MapPart.MapType.Cave), Part("Cave 2", MapPart.MapType.Cave) });
    Set(gc.mc, "caveToForest", Part("Cave to forest", MapPart.MapType.CaveToForest));
    Set(gc.mc, "forestToCave", Part("Forest to cave", MapPart.MapType.ForestToCave));
    // The coin prefab carries Coin and Collider so that each copy made by Instantiate has both.
    Set(gc.mc, "coinObject", UnityHost.Prefab("Coin", typeof(Coin), typeof(Collider)));
    var obstacles = new Object[2];
    for (int i = 0; i < obstacles.Length; i++) {
      // Each obstacle prefab gets a child Wall with a Wall and a Collider; under a prefab the
      // child stays out of the scene until it is copied.
      obstacles[i] = UnityHost.Prefab("Obstacle " + (i + 1));
      Child((GameObject)obstacles[i], "Wall", typeof(Wall), typeof(Collider));
    }
    Set(gc.mc, "obstacles", obstacles);

    gc.mkc = Market(gc.marketMenu, gc.burstMenu);
    UnityHost.Loaded();
    // One frame of the same length as Commands.FrameTime runs Start and the first Update of every
    // active behaviour.
    UnityHost.Frame(1f / 30f);
    return gc;
  }

  static MarketController Market(GameObject menu, GameObject burst) {
    var mkc = menu.AddComponent<MarketController>();
    mkc.shopItems = new List<ShopItem>();
    mkc.humanSprites = mkc.locationSprites = new Sprite[0];
    mkc.content = Child(menu, "content", typeof(RectTransform));
    mkc.moneyMarketValue = Label(menu, "moneyMarketValue");
    mkc.nextPageText = Label(menu, "nextPageText");
    // Only the game objects of these two labels are kept; their texts are the arrows.
    mkc.leftButton = Label(menu, "leftButton", "<").gameObject;
    mkc.rightButton = Label(menu, "rightButton", ">").gameObject;
    mkc.cartButtonImage = Child(menu, "cartButton", typeof(Image)).GetComponent<Image>();
    mkc.persButtonImage = Child(menu, "persButton", typeof(Image)).GetComponent<Image>();
    mkc.moneyBurstValue = Label(burst, "moneyBurstValue");
    mkc.continueNum = Label(burst, "continueNum");
    mkc.jumpCooldownObject = Child(burst, "jumpCooldown");
    mkc.jumpCooldownBar = Child(mkc.jumpCooldownObject, "jumpCooldownBar", typeof(Image)).GetComponent<Image>();
    mkc.jumpCooldownValue = Label(mkc.jumpCooldownObject, "jumpCooldownValue");

    // A RectTransform given here replaces the default Transform; Instantiate copies the prefab
    // with its children, and points the ShopItem fields set below at the copies' children.
    var prefab = UnityHost.Prefab("ShopItem", typeof(RectTransform));
    ((RectTransform)prefab.transform).sizeDelta = new Vector2(300f, 400f);
    var item = prefab.AddComponent<ShopItem>();
    item.image = Child(prefab, "image", typeof(Image)).GetComponent<Image>();
    item.itemName = Label(prefab, "itemName");
    item.itemValue = Label(prefab, "itemValue");
    item.coinImage = Child(prefab, "coinImage", typeof(Image)).GetComponent<Image>();
    item.lockImage = Child(prefab, "lockImage", typeof(Image)).GetComponent<Image>();
    item.nemObject = Label(prefab, "nemObject", "Not enough money").gameObject;
    item.buyButton = Child(prefab, "buyButton", typeof(Button)).GetComponent<Button>();
    Label(item.buyButton.gameObject, "buyText", "Buy");
    item.soldButton = Hidden(Child(prefab, "soldButton"));
    item.selectText = Label(item.soldButton, "selectText", "Select");
    item.selection = Hidden(Child(prefab, "selection"));
    mkc.shopItem = prefab;
    return mkc;
  }

  /// <summary>
  /// The part is a prefab, so it stays outside the scene until copied.
  /// </summary>
  static GameObject Part(string name, MapPart.MapType type) {
    var part = UnityHost.Prefab(name);
    part.AddComponent<MapPart>().type = type;
    return part;
  }

  /// <summary>
  /// This is called only while loading, so neither adding the components nor setting the parent
  /// wakes anything yet.
  /// </summary>
  static GameObject Child(GameObject parent, string name, params System.Type[] components) {
    var child = new GameObject(name, components);
    child.transform.SetParent(parent.transform);
    return child;
  }

  static GameObject Hidden(GameObject go) {
    go.SetActive(false);
    return go;
  }

  static Text Label(GameObject parent, string name, string text = "") {
    var label = Child(parent, name, typeof(Text)).GetComponent<Text>();
    label.text = text;
    return label;
  }

  /// <summary>
  /// Sets a private instance field by name; a name matching no such field makes GetField return
  /// null, so the call throws.
  /// </summary>
  static void Set(object target, string field, object value) {
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
  }
}
