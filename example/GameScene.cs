// The host's part: builds what the game's Unity scene would hold (camera, game controller, the Menu
// canvas with its four screens, panels and windows, every inspector reference), the way Unity loads
// a scene: all objects, components and references are made under an inactive root, then the root is
// activated (Awake, OnEnable) and Start runs on the first frame.
using System.Collections.Generic;
using System.Reflection;
using RENVEVIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
  /// <summary>
  /// Holds the built scene's root and the components the host drives or inspects afterwards. Build
  /// fills every field; nothing else in this class writes to them.
  /// </summary>
  public class GameScene
  {
    /// <summary>
    /// Parent of every object Build makes; it stays inactive until all references are wired.
    /// </summary>
    public GameObject Root;
    public Camera Camera;
    public GameController GameController;
    public Menu Menu;
    public MenuModes MenuModes;
    public MenuImages MenuImages;
    public MenuLevels MenuLevels;
    public MenuGame MenuGame;
    public WindowGameOver WindowGameOver;
    public WindowPause WindowPause;
    public WindowYesNo WindowYesNo;
    public WindowShop WindowShop;
    public WindowStats WindowStats;
    /// <summary>Every window, in drawing order: a later one covers the earlier ones.</summary>
    public List<Window> Windows = new List<Window>();

    /// <summary>
    /// The toolbox persists across scenes, so it is made (and started, one frame) before the scene,
    /// as an earlier scene would have left it; the scene's lists are sized from its config.
    /// </summary>
    public static GameScene Build()
    {
      // Instance gives the persistent toolbox, and a frame of zero length runs before any scene
      // object exists, so the config read next comes from a toolbox that has already had its first
      // frame.
      MainToolbox toolbox = SingletonPersistent<MainToolbox>.Instance;
      EngineHost.RunFrame(0f);
      ConfigMain config = toolbox.ConfigMain;

      var s = new GameScene();
      s.Root = new GameObject("Scene");
      // Deactivated before any child is added, so every child made below is inactive in the
      // hierarchy and none of their Awake or OnEnable calls can run while fields are still being
      // filled.
      s.Root.SetActive(false);
      Transform root = s.Root.transform;

      // Camera and GameController are made with ui false, so they get a plain Transform rather
      // than a RectTransform.
      s.Camera = Obj(root, "Main Camera", false).AddComponent<Camera>();
      s.Camera.tag = "MainCamera";
      s.Camera.backgroundColor = new Color(0.196f, 0.196f, 0.196f);
      s.GameController = Obj(root, "GameController", false).AddComponent<GameController>();

      GameObject menuGo = Obj(root, "Menu");
      ((RectTransform)menuGo.transform).sizeDelta = new Vector2(1080, 1920);
      menuGo.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
      // One Menu component goes both into the scene's field and into the local used for wiring
      // below.
      Menu menu = s.Menu = menuGo.AddComponent<Menu>();
      Transform m = menuGo.transform;

      // Screens, drawn first; the windows come after them so they cover the screens.
      s.MenuModes = menu.menuModes = NewScreen<MenuModes>(m, menu);
      s.MenuImages = menu.menuImages = NewScreen<MenuImages>(m, menu);
      s.MenuLevels = menu.menuLevels = NewScreen<MenuLevels>(m, menu);
      s.MenuGame = menu.menuGame = NewScreen<MenuGame>(m, menu);
      // The screens form a chain Modes, Images, Levels, Game through menuPrev and menuNext. Modes
      // has neither a previous screen nor a back button.
      Link(s.MenuModes, null, s.MenuImages, null);
      // The Back button is made here as a child of the screen it belongs to and stored as that
      // screen's backButton.
      Link(s.MenuImages, s.MenuModes, s.MenuLevels, NewButton(s.MenuImages.transform, "ImagesBack", "Back"));
      Link(s.MenuLevels, s.MenuImages, s.MenuGame, NewButton(s.MenuLevels.transform, "LevelsBack", "Back"));
      Link(s.MenuGame, s.MenuLevels, null, null); // its back button is made with its panels

      // Windows are made before the screens' contents because BuildModes and BuildGame copy window
      // references out of s. Their order here is also their sibling order under the Menu and their
      // order in Windows, so YesNo, made last, draws over the others.
      s.WindowStats = BuildStats(m, s);
      s.WindowShop = BuildShop(m, s);
      s.WindowGameOver = BuildGameOver(m, s);
      s.WindowPause = BuildPause(m, s);
      s.WindowYesNo = BuildYesNo(m, s);

      // BuildModes, BuildImages and BuildLevels size their button lists from config. The same
      // config therefore decides how many buttons exist for the whole run.
      BuildModes(s.MenuModes, s, config);
      BuildImages(s.MenuImages, config);
      BuildLevels(s.MenuLevels, config);
      BuildGame(s.MenuGame, s);

      // The FPS text is made after every screen and window, so as the Menu's last child it draws
      // above all of them.
      TextMeshProUGUI fps = NewText(m, "FPSDisplay", "");
      fps.gameObject.AddComponent<FPSDisplay>();
      menu.fpsDisplay = fps.gameObject;
      LoadSprites(menu, config);

      // Activation is the last step: anything that must be set before Awake or OnEnable runs has
      // to come earlier in Build.
      s.Root.SetActive(true);
      return s;
    }

    //***************************************** SCREENS

    static void BuildModes(MenuModes modes, GameScene s, ConfigMain config)
    {
      // One button per play mode, named Mode_ plus the mode's name, added to modeButtons in the
      // same order as config.PlayModes.
      Transform t = modes.transform;
      foreach (ConfigMode mode in config.PlayModes)
        modes.modeButtons.Add(NewButton(t, "Mode_" + mode.Name, mode.Name));

      SettingsPanel settings = Obj(t, "SettingsPanel").AddComponent<SettingsPanel>();
      modes.settingsPanel = settings;
      modes.statsButton = NewButton(settings.transform, "StatsButton", "Stats");
      modes.shopButton = NewButton(settings.transform, "ShopButton", "Shop");
      // The no-ads button is a shop button, so it also gets a ShopButton for the no_ads item and a
      // price text.
      Button noAds = NewShopButton(settings.transform, "NoAdsButton", "No ads", IAPManager.ShopItems.no_ads);
      settings.noAdsButton = noAds.gameObject;
      // settings.buttons gets the RectTransforms in the order no-ads, shop, stats, the reverse of
      // the order they were made.
      foreach (Button b in new[] { noAds, modes.shopButton, modes.statsButton })
        settings.buttons.Add((RectTransform)b.transform);
      modes.windowStats = s.WindowStats;
      modes.windowShop = s.WindowShop;
    }

    static void BuildImages(MenuImages images, ConfigMain config)
    {
      // count is the largest number of image sets in any one mode, so one pool of icons serves
      // every mode. For example, modes with 4 and 6 sets give ImageSet1 to ImageSet6; with no
      // modes, no icons are made.
      int count = 0;
      foreach (ConfigMode mode in config.PlayModes)
        count = Mathf.Max(count, mode.Images.Count);
      for (int i = 1; i <= count; i++)
      {
        // Named after its image set by the game (MenuImageIcon.Refresh) when shown.
        Button b = NewButton(images.transform, "ImageSet" + i, null);
        MenuImageIcon icon = b.gameObject.AddComponent<MenuImageIcon>();
        icon.menuImages = images;
        icon.infoText = NewText(b.transform, "ImageSet" + i + "Info", "");
        icon.starImage = NewImage(b.transform, "ImageSet" + i + "Star");
        // star is the same GameObject that holds starImage.
        icon.star = icon.starImage.gameObject;
        images.imageIcons.Add(icon);
      }
    }

    static void BuildLevels(MenuLevels levels, ConfigMain config)
    {
      // count is the most levels in any image set of any mode. For example, sets with 10, 12 and 8
      // levels give buttons Level1 to Level12.
      int count = 0;
      foreach (ConfigMode mode in config.PlayModes)
        foreach (ConfigImages set in mode.Images)
          count = Mathf.Max(count, set.Levels.Count);
      for (int i = 1; i <= count; i++)
      {
        Button b = NewButton(levels.transform, "Level" + i, null);
        // The stars text is a child of the level button but is not stored in any field here.
        NewText(b.transform, "Level" + i + "Stars", "");
        levels.levelIcons.Add(b.gameObject.AddComponent<MenuIcon>());
      }
    }

    static void BuildGame(MenuGame game, GameScene s)
    {
      Transform t = game.transform;
      game.menuLevels = s.MenuLevels;
      game.buttonBack = NewButton(t, "PreviewBack", "Back");
      // Clip makes a silent clip named change, as the comment on Clip says.
      game.changeAudio = Clip("change");
      game.clocksSound = Sound(t, "ClocksSound");
      game.tapsSound = Sound(t, "TapsSound");
      game.windowGameOver = s.WindowGameOver;
      game.windowPause = s.WindowPause;
      game.windowYesNo = s.WindowYesNo;
      game.loadingText = NewText(t, "LoadingText", "Loading...");
      game.goText = NewText(t, "GoText", "GO!");

      // The five previews sit on a circle around the play button; each is a button too.
      game.preview = Obj(t, "Preview");
      // Exactly five preview buttons. The cast to Image holds because NewButton sets each button's
      // targetGraphic to the Image it made on the same object.
      for (int i = 1; i <= 5; i++)
      {
        Button b = NewButton(game.preview.transform, "Preview" + i, null);
        game.previewButtons.Add(b);
        game.previewImages.Add((Image)b.targetGraphic);
      }
      game.tutorialText = Tutorial(game.preview.transform, "PreviewTutorial",
          "Every tap turns a piece to the next picture. Make one picture whole!");
      game.playButton = NewButton(t, "PlayButton", "Play");

      // Panel stores -100 as showPosition and 250 as hidePositon for a top panel; how MenuPanel
      // uses the two numbers is up to MenuPanel.
      MenuPanel info = game.gameInfoPanel = Panel(t, "GameInfoPanel", MenuPanel.Position.top, -100, 250);
      game.timeImage = NewImage(info.transform, "TimeIcon");
      game.timeText = NewText(info.transform, "TimeText", "0.000");
      game.pbTimeText = NewText(info.transform, "BestTimeText", "");
      game.tapsImage = NewImage(info.transform, "TapsIcon");
      game.tapsText = NewText(info.transform, "TapsText", "0");
      game.pbTapsText = NewText(info.transform, "BestTapsText", "");
      game.pauseButton = NewButton(info.transform, "PauseButton", "Pause");
      // The screen's own back button (asks before leaving); it shows with this panel, in play.
      game.backButton = NewButton(info.transform, "GameBack", "Back");

      MenuPanel slider = game.sliderPanel = Panel(t, "SliderPanel", MenuPanel.Position.top, -250, 250);
      // SliderProgress sits on the panel object itself. The fill image is made as a child of the
      // Slider's object, and the two texts as children of the panel.
      SliderProgress progress = game.currentProgress = slider.gameObject.AddComponent<SliderProgress>();
      progress.progress = Obj(slider.transform, "ProgressSlider").AddComponent<Slider>();
      progress.progressFill = NewImage(progress.progress.transform, "ProgressFill");
      progress.progressText = NewText(slider.transform, "ProgressText", "");
      progress.shapesTest = NewText(slider.transform, "ShapesText", "");

      // The bottom panel: the pictures' progress, or the tutorial while it is not done.
      MenuPanel bottom = game.progressPanel = Panel(t, "ProgressPanel", MenuPanel.Position.bottom, 150, -400);
      ProgressImages down = game.downImages = bottom.gameObject.AddComponent<ProgressImages>();
      down.tutorialText = Tutorial(bottom.transform, "GameTutorial", "Tap the pieces until one picture is whole.");
      down.images = Obj(bottom.transform, "ProgressImages");
      for (int i = 1; i <= 5; i++)
      {
        // GetComponent finds the Image that NewImage put on this same object, so p.image and the
        // progress object share one GameObject.
        ImageProgress p = NewImage(down.images.transform, "Progress" + i).gameObject.AddComponent<ImageProgress>();
        p.image = p.GetComponent<Image>();
        p.text = NewText(p.transform, "Progress" + i + "Text", "");
        game.progressImages.Add(p);
      }

      MenuPanel helper = game.helperPanel = Panel(t, "HelperPanel", MenuPanel.Position.right, -120, 300);
      // The AudioSource is added to the helper panel before HelpersPanel, so it is already on the
      // object when HelpersPanel is added.
      helper.gameObject.AddComponent<AudioSource>();
      HelpersPanel helpers = game.helpers = helper.gameObject.AddComponent<HelpersPanel>();
      // Back-reference from the helpers to the game screen that owns them.
      helpers.menuGame = game;
      helpers.findButton = NewButton(helper.transform, "FindButton", "Find");
      helpers.findIcon = NewImage(helpers.findButton.transform, "FindIcon");
      helpers.filmIcon = NewImage(helpers.findButton.transform, "FindVideoIcon");
      helpers.findText = NewText(helpers.findButton.transform, "FindCount", "");
      helpers.infinityIcon = NewImage(helpers.findButton.transform, "FindInfinity").gameObject;
    }

    //***************************************** WINDOWS

    static WindowStats BuildStats(Transform parent, GameScene s)
    {
      // NewWindow hands back the window's panel transform as p; every control of the window goes
      // under that panel, not under the dimming object.
      WindowStats w = NewWindow<WindowStats>(parent, "WindowStats", s, out Transform p);
      w.closeBtton = NewButton(p, "StatsClose", "Close");
      w.gamesPlayedText = NewText(p, "StatsGamesPlayed", "");
      w.timeInGameText = NewText(p, "StatsTimeInGame", "");
      w.tapsText = NewText(p, "StatsTaps", "");
      w.starsText = NewText(p, "StatsStars", "");
      w.newRecords = NewText(p, "StatsNewRecords", "");
      w.helpersText = NewText(p, "StatsHelpers", "");
      w.progressText = NewText(p, "StatsProgress", "");
      w.versionText = NewText(p, "StatsVersion", "");
      // Only the version text gets a TextOpenHyperlink.
      w.versionText.gameObject.AddComponent<TextOpenHyperlink>();
      return w;
    }

    static WindowShop BuildShop(Transform parent, GameScene s)
    {
      WindowShop w = NewWindow<WindowShop>(parent, "WindowShop", s, out Transform p);
      w.closeBtton = NewButton(p, "ShopClose", "Close");
      w.infoText = NewText(p, "ShopHelpers", "");
      w.infinityIcon = NewImage(p, "ShopInfinity").gameObject;
      // The label is "", not null, so NewButton still makes a label child before NewShopButton
      // adds the price text. GetComponentInChildren therefore returns the label, the first
      // TextMeshProUGUI in hierarchy order, not the price.
      w.smallVisionText = NewShopButton(p, "BuySmallVision", "", IAPManager.ShopItems.vision_small)
          .GetComponentInChildren<TextMeshProUGUI>(true);
      w.normalVisionText = NewShopButton(p, "BuyNormalVision", "", IAPManager.ShopItems.vision_normal)
          .GetComponentInChildren<TextMeshProUGUI>(true);
      w.visionVideo = NewButton(p, "ShopVideo", "Watch a video: +1");
      return w;
    }

    static WindowGameOver BuildGameOver(Transform parent, GameScene s)
    {
      WindowGameOver w = NewWindow<WindowGameOver>(parent, "WindowGameOver", s, out Transform p);
      NewText(p, "GameOverTitle", "Picture complete!");
      w.actualTimeText = NewText(p, "GameOverTime", "");
      w.pbTimeText = NewText(p, "GameOverBestTime", "");
      w.newPBTimeText = NewText(p, "GameOverNewBestTime", "New best time!");
      w.actualTapsText = NewText(p, "GameOverTaps", "");
      w.pbTapsText = NewText(p, "GameOverBestTaps", "");
      w.newPBTapsText = NewText(p, "GameOverNewBestTaps", "New best taps!");
      // Three stars, each an Image with a "*" text child; stars holds their GameObjects in order
      // Star1 to Star3.
      for (int i = 1; i <= 3; i++)
      {
        // A star pops in (scales up) when earned; its label makes it show in the text screen.
        Image star = NewImage(p, "Star" + i);
        NewText(star.transform, "Star" + i + "Label", "*");
        w.stars.Add(star.gameObject);
      }
      w.menuButton = NewButton(p, "GameOverMenu", "Menu");
      w.restartButton = NewButton(p, "GameOverReplay", "Replay");
      w.nextButton = NewButton(p, "GameOverNext", "Next");
      // Each Sound call makes its own AudioAction object under the panel, with a silent clip named
      // after that object.
      w.fanfareSound = Sound(p, "FanfareSound");
      w.failSound = Sound(p, "FailSound");
      return w;
    }

    static WindowPause BuildPause(Transform parent, GameScene s)
    {
      WindowPause w = NewWindow<WindowPause>(parent, "WindowPause", s, out Transform p);
      NewText(p, "PauseTitle", "Paused");
      w.menuButton = NewButton(p, "PauseMenu", "Menu");
      w.restartButton = NewButton(p, "PauseRestart", "Restart");
      w.playButton = NewButton(p, "PauseResume", "Resume");
      w.soundButton = NewButton(p, "PauseSound", "");
      // The label was given as "", so it exists, and this is the first TextMeshProUGUI under the
      // button: that label.
      w.soundButtonText = w.soundButton.GetComponentInChildren<TextMeshProUGUI>(true);
      w.findHelperButton = NewButton(p, "PauseVideo", "Watch a video");
      // The +1 text is made after the button's own label, so GetComponentInChildren on this button
      // would still return the label.
      w.findPlusOneText = NewText(w.findHelperButton.transform, "PausePlusOne", "+1");
      w.infoText = NewText(p, "PauseHelpers", "");
      w.infinityIcon = NewImage(p, "PauseInfinity").gameObject;
      return w;
    }

    static WindowYesNo BuildYesNo(Transform parent, GameScene s)
    {
      WindowYesNo w = NewWindow<WindowYesNo>(parent, "WindowYesNo", s, out Transform p);
      NewText(p, "YesNoTitle", "Leave the level?");
      w.yesButton = NewButton(p, "Yes", "Yes");
      w.noButton = NewButton(p, "No", "No");
      return w;
    }

    //***************************************** ART

    /// <summary>
    /// Image set icons are looked up by the set's name: the set's first thumbnail under that name.
    /// The shipped levels name no icons, so no level sprites are needed.
    /// </summary>
    static void LoadSprites(Menu menu, ConfigMain config)
    {
      // Holds image set names already handled, so a set shared by several modes is loaded once and
      // added to imageSprites once.
      var seen = new HashSet<string>();
      foreach (ConfigMode mode in config.PlayModes)
        foreach (ConfigImages set in mode.Images)
        {
          List<string> pictures = config.GetImageSet(set.ImageSet);
          // seen.Add runs first; for a name already seen it returns false and the && skips the
          // load. pictures?.Count > 0 is false when GetImageSet returns null or an empty list.
          // Otherwise the path is Thumbnails/<set>/<first picture>.
          Sprite sprite = seen.Add(set.ImageSet) && pictures?.Count > 0
              ? Resources.Load<Sprite>($"Thumbnails/{set.ImageSet}/{pictures[0]}") : null;
          // Skipped on a repeated set, a set with no pictures, or a path Resources.Load finds
          // nothing at.
          if (sprite == null)
            continue;
          // The loaded asset carries the picture's name, so it is renamed to the set's name before
          // being listed.
          sprite.name = set.ImageSet;
          menu.imageSprites.Add(sprite);
        }
    }

    // No sound files are shipped: a silent clip of that name stands for each.
    static AudioClip Clip(string name) => new AudioClip { name = name };

    //***************************************** HELPERS

    static GameObject Obj(Transform parent, string name, bool ui = true)
    {
      // UI objects need a RectTransform from the start, so it is passed to the constructor rather
      // than swapped in later.
      GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
      // false keeps the new object's local position, rotation and scale at their defaults instead
      // of changing them to keep its world pose under the new parent.
      go.transform.SetParent(parent, false);
      return go;
    }

    static TextMeshProUGUI NewText(Transform parent, string name, string text)
    {
      TextMeshProUGUI t = Obj(parent, name).AddComponent<TextMeshProUGUI>();
      t.text = text;
      return t;
    }

    static Image NewImage(Transform parent, string name) => Obj(parent, name).AddComponent<Image>();

    /// <summary>A button with its image as target graphic and, when a label is given, a child text.</summary>
    static Button NewButton(Transform parent, string name, string label)
    {
      // The Image and Button share one GameObject, which carries the given name; the optional
      // label is its child, named name + "Label".
      Image image = NewImage(parent, name);
      Button b = image.gameObject.AddComponent<Button>();
      b.targetGraphic = image;
      // Only null skips the label; an empty string still makes a label text that can be filled in
      // later.
      if (label != null)
        NewText(b.transform, name + "Label", label);
      return b;
    }

    static Button NewShopButton(Transform parent, string name, string label, IAPManager.ShopItems item)
    {
      Button b = NewButton(parent, name, label);
      // The ShopButton's item and price text are set; the price text is made after the label, so
      // it is the second text child.
      ShopButton shop = b.gameObject.AddComponent<ShopButton>();
      shop.item = item;
      shop.priceText = NewText(b.transform, name + "Price", "");
      return b;
    }

    static T NewScreen<T>(Transform parent, Menu menu) where T : MenuMonoBehaviour
    {
      // The object is named after the type, e.g. MenuModes. Its GraphicRaycaster is the one
      // WhyNotClickable in Program checks when deciding whether the screen takes clicks.
      GameObject go = Obj(parent, typeof(T).Name);
      go.AddComponent<GraphicRaycaster>();
      T screen = go.AddComponent<T>();
      screen.menu = menu;
      return screen;
    }

    static void Link(MenuMonoBehaviour screen, MenuMonoBehaviour prev, MenuMonoBehaviour next, Button back)
    {
      // Either neighbour or the back button may be null, as for the first and last screens.
      screen.menuPrev = prev;
      screen.menuNext = next;
      screen.backButton = back;
    }

    static MenuPanel Panel(Transform parent, string name, MenuPanel.Position position, float show, float hide)
    {
      MenuPanel panel = Obj(parent, name).AddComponent<MenuPanel>();
      panel.position = position;
      panel.showPosition = show;
      // hidePositon is written with the field name as MenuPanel declares it.
      panel.hidePositon = hide;
      return panel;
    }

    static TutorialText Tutorial(Transform parent, string name, string text) =>
        NewText(parent, name, text).gameObject.AddComponent<TutorialText>();

    /// <summary>An AudioAction; its clip is a private inspector field, set as Unity's loader would.</summary>
    static AudioAction Sound(Transform parent, string name)
    {
      // GetField looks for a non-public instance field named exactly audioClip, declared on
      // AudioAction itself. If no such field exists it returns null and SetValue throws.
      AudioAction action = Obj(parent, name).AddComponent<AudioAction>();
      typeof(AudioAction).GetField("audioClip", BindingFlags.Instance | BindingFlags.NonPublic)
          .SetValue(action, Clip(name));
      return action;
    }

    /// <summary>A window starts hidden: a dimming image on the window object and its panel child.</summary>
    static T NewWindow<T>(Transform parent, string name, GameScene s, out Transform panel) where T : Window
    {
      // The window object gets a full Image, an AudioSource and the window component; its content
      // goes under a child named name + "Panel", stored as window.panel.
      GameObject go = Obj(parent, name);
      go.AddComponent<Image>();
      go.AddComponent<AudioSource>();
      T window = go.AddComponent<T>();
      window.panel = Obj(go.transform, name + "Panel");
      panel = window.panel.transform;
      // Deactivated here, so the window stays hidden when the root is activated. Its components
      // get no Awake until something first shows it.
      go.SetActive(false);
      // Windows keeps creation order, which Program uses to treat the last shown window as the
      // topmost.
      s.Windows.Add(window);
      return window;
    }
  }
}
