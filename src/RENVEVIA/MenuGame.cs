/*
 * Runs one round of the picture game screen. When the screen is shown it resets the HUD and fades
 * in a loading label. A coroutine then loads the level's thumbnails, has the game controller
 * prepare a grid, and reveals five preview images with a play button. Pressing play collapses the
 * previews, shows the grid, slides in the info and progress panels and starts the round. Update
 * advances the timer, and RefreshInfo recolours the counters, pushes per-image progress and ends
 * the round once any image is complete. SetConfigs must run before the menu is shown, because
 * InitItems and DoLoadGame read the configs it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace RENVEVIA {
  public class MenuGame : MenuMonoBehaviour {

    //***************************************** INSPECTOR FIELDS
    [Header("Game")]
    [Space]
    public MenuLevels menuLevels;

    [Space] public Button buttonBack;
    [Space] public AudioClip changeAudio;
    public AudioAction clocksSound;
    public AudioAction tapsSound;

    [Space] public WindowGameOver windowGameOver;
    public WindowPause windowPause;
    public WindowYesNo windowYesNo;

    [Space] public Button playButton;
    [Space] public TextMeshProUGUI loadingText;

    public TextMeshProUGUI goText;
    public Button pauseButton;

    [Space] public Graphic timeImage;

    public TextMeshProUGUI timeText;
    public TextMeshProUGUI pbTimeText;
    [Space] public Graphic tapsImage;

    public TextMeshProUGUI tapsText;
    public TextMeshProUGUI pbTapsText;

    [Space] public SliderProgress currentProgress;

    [Space] public MenuPanel gameInfoPanel;
    public MenuPanel sliderPanel;
    public MenuPanel progressPanel;
    public MenuPanel helperPanel;

    [Space] public GameObject preview;
    public TutorialText tutorialText;
    public ProgressImages downImages;

    public List<Button> previewButtons = new List<Button>();
    public List<Image> previewImages = new List<Image>();
    [Space] public List<ImageProgress> progressImages = new List<ImageProgress>();

    /// <summary>
    /// Threshold on the best image's displayed progress, above which the helper panel slides in.
    /// With 0.55, an image at 6 of 10 shapes (0.6) triggers it.
    /// </summary>
    [Space] [SerializeField] [Range(0, 1)] private float progressToShowHelpers = 0.55f;

    [Space] public HelpersPanel helpers;

    public int NumberOfTaps { get; private set; }
    public float ElapsedTime { get; private set; }

    public ConfigImages ConfigImages { get; private set; }

    public bool GameRunning { get; private set; }

    private float lastClickTime = -1;
    private bool helperPanelOn;
    /// <summary>
    /// Set by StartFindHelper and cleared in StartGame. While it is on, each RefreshInfo outlines
    /// the furthest-advanced image in magenta.
    /// </summary>
    private ObscuredBool findHelperOn = false;


    private GameController gameController;
    private ConfigLevel configLevel;
    private Grid grid;
    private Tweener loadingTweener;
    //***************************************** PROPERTIES/FIELDS

    private bool replayingLevel;
    private bool clocksSoundPlayed;
    private bool tapsSoundPlayed;
    /// <summary>
    /// Copied from configLevel in InitItems. Zero or less means no best yet, which skips the colour
    /// comparison and shows "Best: ---".
    /// </summary>
    private float personalBestTime = -1;
    private int personalBestTaps = -1;
    /// <summary>
    /// Makes HidePanels run once per round, so the timeInGame stat is not added twice when replay
    /// or quit follows a game over.
    /// </summary>
    private bool panelsHidden;

    /// <summary>
    /// Every preview image acts as a play button. The back button stays hidden until DoLoadGame has
    /// finished loading.
    /// </summary>
    protected override void Awake() {
      base.Awake();
      {
        Assert.IsAssigned(menuLevels);
        Assert.IsAssigned(buttonBack);
        Assert.IsAssigned(changeAudio);
        Assert.IsAssigned(clocksSound);
        Assert.IsAssigned(tapsSound);

        Assert.IsAssigned(windowGameOver);
        Assert.IsAssigned(windowPause);
        Assert.IsAssigned(windowYesNo);

        Assert.IsAssigned(playButton);
        Assert.IsAssigned(loadingText);
        Assert.IsAssigned(goText);
        Assert.IsAssigned(pauseButton);

        Assert.IsAssigned(gameInfoPanel);
        Assert.IsAssigned(sliderPanel);
        Assert.IsAssigned(progressPanel);
        Assert.IsAssigned(helperPanel);

        Assert.IsAssigned(timeImage);
        Assert.IsAssigned(tapsImage);
        Assert.IsAssigned(timeText);
        Assert.IsAssigned(tapsText);
        Assert.IsAssigned(pbTimeText);
        Assert.IsAssigned(pbTapsText);
        Assert.IsAssigned(currentProgress);

        Assert.IsAssigned(preview);
        Assert.IsAssigned(tutorialText);
        Assert.IsAssigned(downImages);
        Assert.IsAssigned(helpers);

        gameController = Singleton<GameController>.Instance;

        playButton.onClick.AddListener(PlayButtonClick);
        for (int i = 0; i < previewButtons.Count; i++) {
          previewButtons[i].onClick.AddListener(PlayButtonClick);
        }
        pauseButton.onClick.AddListener(PauseButtonClick);
        buttonBack.gameObject.SetActive(false);
        buttonBack.onClick.AddListener(BackButtonClick);
      }
    }

    private void Update() {
      if (!GameRunning) {
        return;
      }
      // Time accrues only while GameRunning is true, so pauses, dialogs and the panel lead-in are
      // not counted.
      ElapsedTime += Time.deltaTime;
      timeText.text = string.Format("{0:#,0.000}", ElapsedTime);
      // Colour blends from white to green as time nears the best; for example, 6s against a 10s
      // best gives t = 0.6. Past the best the text turns red, and the clock sound plays once per
      // round.
      if (personalBestTime > 0) {
        if (ElapsedTime > personalBestTime) {
          timeText.color = Color.red;
          if (!clocksSoundPlayed) {
            clocksSoundPlayed = true;
            clocksSound.Play();
          }
        } else {
          float t = ElapsedTime / personalBestTime;
          timeText.color = Color.Lerp(Color.white, Color.green, t);
        }
      }
    }

    /// <summary>
    /// Puts the HUD into its pre-round state: panels parked at their hide positions, previews
    /// transparent, and play disabled until loading completes.
    /// </summary>
    private void InitItems() {
      GameRunning = false;
      NumberOfTaps = 0;
      ElapsedTime = 0;

      loadingText.SetAlpha(0);
      goText.gameObject.Deactivate();
      goText.SetAlpha(0);

      timeImage.color = configLevel.TextColor;
      tapsImage.color = configLevel.TextColor;
      tapsText.color = configLevel.TextColor;
      tapsText.text = "0";
      timeText.color = configLevel.TextColor;
      timeText.text = "0.000";

      personalBestTime = configLevel.Time;
      personalBestTaps = configLevel.Taps;
      pbTimeText.text = personalBestTime > 0 ? string.Format("Best: {0:#,0.000}", personalBestTime) : "Best: ---";
      pbTapsText.text = personalBestTaps > 0 ? "Best: " + Utils.GetNumber(personalBestTaps) : "Best: ---";

      currentProgress.SetTextsColor(configLevel.TextColor);
      currentProgress.Refresh(0, 0);
      gameInfoPanel.SetToHidePosition();
      sliderPanel.SetToHidePosition();
      progressPanel.SetToHidePosition();
      helperPanel.SetToHidePosition();

      // Places the five previews on a circle of radius 350, 72° apart, starting straight up at (0,
      // 350); index 1 sits near (333, 108). previewImages needs at least five entries.
      float da = Mathf.PI * 2 / 5;
      float dist = 350;
      for (int i = 0; i < 5; i++) {
        float x = dist * Mathf.Sin(i * da);
        float y = dist * Mathf.Cos(i * da);
        previewImages[i].rectTransform.localPosition = new Vector3(x, y, 0);
        previewImages[i].rectTransform.localScale = Vector3.one;
        previewImages[i].SetAlpha(0);
      }
      playButton.interactable = false;
      preview.Deactivate();
      tutorialText.Dectivate();
      loadingText.gameObject.SetActive(true);
    }

    /// <summary>
    /// The camera colour starts at DefaultColor, is replaced by the image set's colour unless that
    /// is white, then by the mode's override unless that is white. The mode wins when both are set.
    /// </summary>
    public void SetConfigs(ConfigImages cfImages, ConfigLevel cfLevel) {
      ConfigImages = cfImages;
      configLevel = cfLevel;
      cameraColor = DefaultColor;
      if (cfImages.Color != Color.white) {
        cameraColor = cfImages.Color;
      }
      ConfigMode cfMode = configLevel.GetModeConfig();
      if (cfMode != null && cfMode.OverrideColor != Color.white) {
        cameraColor = cfMode.OverrideColor;
      }
    }

    /// <summary>
    /// Keeps the screen awake and listens for rewarded-video rewards while the menu is shown.
    /// OnStartHide reverses both.
    /// </summary>
    protected override void OnStartShow(bool fromLeft) {
      base.OnStartShow(fromLeft);
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      MainToolbox.Ads.onRewaredVideo += OnRewardedVideoRewarded;
      WannaLoadGame();
    }

    protected override void OnStartHide() {
      base.OnStartHide();
      MainToolbox.Ads.onRewaredVideo -= OnRewardedVideoRewarded;
      Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Each reward grants one find-helper and refreshes the helpers display.
    /// </summary>
    private void OnRewardedVideoRewarded() {
      MainToolbox.PlayerInfo.FindHelpers++;
      helpers.RefreshInfo(false);
    }

    /// <summary>
    /// Ignored outside a running round. RefreshInfo is called straight away, so the outline appears
    /// without waiting for the next tap.
    /// </summary>
    public void StartFindHelper() {
      if (!GameRunning) {
        return;
      }
      findHelperOn = true;
      RefreshInfo();
      MainToolbox.Stats.IncStat(Stats.StatsLong.helpers, 1);
    }


    /// <summary>
    /// Overridden with no body, so the inherited camera animation does not run. DoLoadGame sets the
    /// camera colour itself.
    /// </summary>
    protected override void AnimateCameraColor() {
    }

    /// <summary>
    /// The label fades in after half the menu animation time, and LoadGame runs only when that fade
    /// completes.
    /// </summary>
    private void WannaLoadGame() {
      InitItems();
      loadingText.gameObject.SetActive(true);
      loadingTweener =
          loadingText.DOFade(1, 0.6f).SetDelay(AnimationTime * 0.5f).OnComplete(LoadGame);
    }


    protected void FreePreviews() {
      for (int i = 0; i < 5; i++) {
        previewImages[i].sprite = null;
      }
    }

    public void OnShapeMouseDown(Shape shape) {
      downImages.Refresh();
    }

    /// <summary>
    /// While the previews are visible, Back leaves at once. During a round it stops the clock and
    /// pauses the grid, then asks for confirmation; declining resumes through UnpauseGame.
    /// </summary>
    protected override void BackButtonClick() {
      if (preview.activeSelf) {
        base.BackButtonClick();
        HidePreviews(FreePreviews);
      } else {
        GameRunning = false;
        grid.Pause(true);
        windowYesNo.ShowWindow(HideAll, UnpauseGame);
      }
    }

    /// <summary>
    /// Shared exit path for Back, pause-quit and game-over quit: it leaves the menu, slides the
    /// panels away and removes the grid.
    /// </summary>
    private void HideAll() {
      base.BackButtonClick();
      HidePanels();
      gameController.HideAndDestroyGrid();
    }

    private void PlayButtonClick() {
      HidePreviews(DoShowGrid);
    }

    /// <summary>
    /// Runs after the back button fades out; interactable is restored so the button works when it
    /// is next shown.
    /// </summary>
    private void DectivateBackButton() {
      buttonBack.interactable = true;
      buttonBack.gameObject.SetActive(false);
    }

    public void PauseButtonClick() {
      if (!GameRunning) {
        return;
      }
      GameRunning = false;
      grid.Pause(true);
      windowPause.ShowWindow(HideAll, ReplayGame, UnpauseGame);
    }

    private void UnpauseGame() {
      GameRunning = true;
      grid.Pause(false);
    }

    /// <summary>
    /// When the app returns to the foreground during a round, the pause window opens.
    /// </summary>
    private void OnApplicationPause(bool pause) {
      if (GameRunning && !pause) {
        PauseButtonClick();
      }
    }

    /// <summary>
    /// Disables back and shrinks all five previews to the centre in parallel. doneCallback fires
    /// only when the whole sequence ends.
    /// </summary>
    private void HidePreviews(TweenCallback doneCallback) {
      playButton.gameObject.Deactivate();
      buttonBack.interactable = false;
      buttonBack.targetGraphic.AnimateAlpha(false, AnimationTime * 0.13f, 0, DectivateBackButton);
      Sequence seq = DOTween.Sequence();

      for (int i = 0; i < 5; i++) {
        Sequence flySeq = DOTween.Sequence();
        flySeq.Append(previewImages[i].transform.DOLocalMove(Vector3.zero, AnimationTime * 0.5f, false));
        flySeq.Join(previewImages[i].transform.DOScale(Vector3.zero, AnimationTime * 0.5f));
        seq.Insert(0, flySeq);
      }
      seq.OnComplete(doneCallback);
      if (tutorialText.gameObject.activeSelf) {
        tutorialText.Hide(AnimationTime * 0.5f);
      }
    }

    /// <summary>
    /// The controller calls ShowPanels once the grid is shown, and ShowPanels in turn starts the
    /// round.
    /// </summary>
    protected void DoShowGrid() {
      preview.Deactivate();
      gameController.ShowGrid(ShowPanels);
    }

    protected void LoadGame() {
      StartCoroutine(DoLoadGame());
    }

    /// <summary>
    /// Waits for the previous menu's object to deactivate before loading.
    /// </summary>
    private IEnumerator DoLoadGame() {
      while (menuPrev.gameObject.activeSelf) {
        yield return null;
      }

      Tweener tw;
      Resources.UnloadUnusedAssets();
      System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
      MainToolbox.Ads.InitAds();
      // Thumbnail i feeds both preview i and progress image i, so the image set may not have more
      // entries than either list.
      List<string> images = MainToolbox.ConfigMain.GetImageSet(ConfigImages.ImageSet);
      string thumbnailsDir = string.Format("Thumbnails/{0}/", ConfigImages.ImageSet);
      for (int i = 0; i < images.Count; i++) {
        Sprite pic = Resources.Load<Sprite>(thumbnailsDir + images[i]);
        previewImages[i].sprite = pic;
        progressImages[i].SetSprite(pic);
      }

      grid = gameController.PrepareGrid(this, configLevel);
      watch.Stop();

      // On a replay or next level, the camera starts fading toward the new colour before the
      // loading label fades out.
      if (replayingLevel) {
        KillCameraTweener();
        cameraTweener = Camera.main.DOColor(cameraColor, 0.6f).SetEase(easeType);
      }

      // The lambda clears tw on completion, which ends the wait loop below.
      tw = loadingText.DOFade(0, 0.6f).OnComplete(() => tw = null);
      while (tw != null) {
        yield return null;
      }
      loadingText.gameObject.SetActive(false);
      preview.Activate();
      playButton.interactable = true;
      playButton.gameObject.Activate();

      if (!MainToolbox.Settings.TutorialDone) {
        tutorialText.Show();
      }
      buttonBack.gameObject.SetActive(true);
      buttonBack.targetGraphic.AnimateAlpha(true, AnimationTime * 0.5f, AnimationTime * 0.5f);
      KillCameraTweener();
      cameraTweener = Camera.main.DOColor(cameraColor, AnimationTime).SetEase(easeType);

      for (int i = 0; i < 5; i++) {
        previewImages[i].DOFade(1, AnimationTime);
      }
      replayingLevel = false;
    }

    private void ShowPanels() {
      panelsHidden = false;
      StartCoroutine(DoShowPanels());
    }

    /// <summary>
    /// The info panel starts first, the progress panel 0.1s later, and the round 0.1s after that
    /// panel finishes. With AnimationTime 0.5, StartGame runs 0.7s after ShowPanels.
    /// </summary>
    private IEnumerator DoShowPanels() {
      float maintime = AnimationTime;
      gameInfoPanel.Show(maintime);
      yield return new WaitForSeconds(0.1f);
      progressPanel.Show(maintime);
      yield return new WaitForSeconds(maintime + 0.1f);
      StartGame();
    }

    /// <summary>
    /// Also adds the round's elapsed time to the timeInGame statistic.
    /// </summary>
    private void HidePanels() {
      if (panelsHidden) {
        return;
      }
      panelsHidden = true;
      float hideTime = AnimationTime * 0.5f;
      gameInfoPanel.Hide(hideTime);
      progressPanel.Hide(hideTime);
      helperPanel.Hide(hideTime);
      MainToolbox.Stats.IncStat(Stats.StatsFloat.timeInGame, ElapsedTime);
    }


    /// <summary>
    /// Per-round flags are reset before GameRunning is set, so the first RefreshInfo starts with no
    /// helper panel and no outline.
    /// </summary>
    private void StartGame() {
      clocksSoundPlayed = false;
      tapsSoundPlayed = false;
      findHelperOn = false; 
      helperPanelOn = false;
      GameRunning = true;
      gameController.ActivateGrid();

      RefreshInfo();
      KillCameraTweener();

      if (!MainToolbox.Settings.TutorialDone) {
        downImages.ShowTutorial();
      }

      MainToolbox.Stats.IncStat(Stats.StatsLong.gamesStarted, 1);
    }

    /// <summary>
    /// The grid calls WannaShowGameOver when its finish sequence ends. The window then appears two
    /// seconds later.
    /// </summary>
    private void GameOver() {
      KillCameraTweener();
      grid.GameOver(WannaShowGameOver);
      grid.DeactivateGrid();
      GameRunning = false;
    }

    private void WannaShowGameOver() {
      StartCoroutine(ShowGameOverWin());
    }

    private IEnumerator ShowGameOverWin() {
      yield return new WaitForSeconds(2);
      ShowGameOverWindow();
    }

    private void ShowGameOverWindow() {
      ConfigLevel cfNext = configLevel.GetNextLevel();
      // A null action is passed when there is no following level.
      UnityEngine.Events.UnityAction nextPart = cfNext != null ? PlayNextLevel : null;

      windowGameOver.ShowWindow(configLevel, HideAll, ReplayGame, nextPart, ElapsedTime, NumberOfTaps);
    }

    /// <summary>
    /// Switches to the next level's configs, with its parent cast to ConfigImages, and reloads.
    /// replayingLevel makes DoLoadGame start the camera fade early.
    /// </summary>
    private void PlayNextLevel() {
      replayingLevel = true;
      HidePanels();
      gameController.HideAndDestroyGrid();
      ConfigLevel cfNext = configLevel.GetNextLevel();
      if (cfNext != null) {
        SetConfigs((ConfigImages)cfNext.ParentConfig, cfNext);
      }
      WannaLoadGame();
    }

    private void ReplayGame() {
      replayingLevel = true;
      HidePanels();
      gameController.HideAndDestroyGrid();
      WannaLoadGame();
    }
    /// <summary>
    /// Taps blend from white to green toward the best; for example, 15 against a best of 20 gives
    /// 0.75. Once the best is exceeded the text turns red and a sound plays once.
    /// </summary>
    public void RefreshInfo() {
      tapsText.text = Utils.GetNumber(NumberOfTaps);
      lastClickTime = ElapsedTime;
      if (personalBestTaps > 0) {
        if (NumberOfTaps > personalBestTaps) {
          tapsText.color = Color.red;
          if (!tapsSoundPlayed) {
            tapsSoundPlayed = true;
            tapsSound.Play();
          }
        } else {
          float t = (float)NumberOfTaps / personalBestTaps;
          tapsText.color = Color.Lerp(Color.white, Color.green, t);
        }
      }
      // Each image's progress is its shapes done divided by the grid's ShapesCount; a zero count
      // reports 0.
      if (GameRunning && !ReferenceEquals(grid, null)) {
        float maxProgress = 0;
        int maxIndex = -1;
        int numImages = grid.NumberOfImages;
        int shapesCount = grid.ShapesCount;
        for (int i = 0; i < numImages; i++) {
          int imageDone = grid.GetShapesDone(i);
          if (shapesCount == 0) {
            progressImages[i].SetWantedProgress(0);
          } else {
            progressImages[i].SetWantedProgress((float)imageDone / shapesCount);
          }
          // maxIndex follows the highest displayed progress and stays -1 if no image is above
          // zero.
          float currProgress = progressImages[i].Progress;
          if (currProgress > maxProgress) {
            maxProgress = currProgress;
            maxIndex = i;
          }
          // Finishing any one picture ends the round; GameOver clears GameRunning, so the loop
          // only refreshes the remaining images.
          if (GameRunning && imageDone == shapesCount) {
            GameOver();
          }
        }
        if (GameRunning) {
          // The helper panel appears at most once per round.
          if (!helperPanelOn && maxProgress > progressToShowHelpers) {
            helperPanelOn = true;
            helpers.RefreshInfo(true);
            helperPanel.Show(AnimationTime);
          }
          if (findHelperOn) {
            grid.SetOutlineColor(Color.magenta, maxIndex);
          }
        }
      }
    }

    /// <summary>
    /// Also adds one to the lifetime taps statistic.
    /// </summary>
    public void IncNumberOfTaps() {
      NumberOfTaps++;
      MainToolbox.Stats.IncStat(Stats.StatsLong.taps, 1);
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      playButton.onClick.RemoveAllListeners();
      ConfigImages = null;
      configLevel = null;
      gameController = null;
      grid = null;
    }
  }
}
