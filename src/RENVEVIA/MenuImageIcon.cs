/*
 * Menu icon for one image set. It stores the set's config and shows its icon sprite. It stays
 * locked until the level before the set's first level is unlocked. When moved to the centre, it
 * shows completion text and a star bar filled by stars earned out of three per level. A click
 * passes the icon to menuImages.SelectImages.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace RENVEVIA {
  public class MenuImageIcon : MenuIcon {

    //***************************************** INSPECTOR FIELDS
    [Space]
    public MenuImages menuImages;
    public TextMeshProUGUI infoText;
    [Space]
    public GameObject star;
    public Image starImage;

    //***************************************** PROPERTIES/FIELDS

    private ConfigImages configImages;

    //***************************************** UNITY MONO METHODS
      
    protected override void Awake() {
      base.Awake();
      {
        Assert.IsAssigned(menuImages);
        Assert.IsAssigned(infoText);
        Assert.IsAssigned(star);
        Assert.IsAssigned(starImage);
      }
    }
    /// <summary>
    /// Records the anchored position as OriginalPosition. Must run before RefreshLocked or
    /// MoveToCenter, which read configImages.
    /// </summary>
    public void Refresh(ConfigImages config, Sprite sprite) {
      name = config.Icon;
      Image.sprite = sprite;
      OriginalPosition = RectTransform.anchoredPosition;
      configImages = config;
    }

    /// <summary>
    /// Unlocked when the first level has no previous level in its mode; otherwise locked until that
    /// previous level is unlocked.
    /// </summary>
    public void RefreshLocked() {
      ConfigMode parent = (ConfigMode)configImages.ParentConfig;
      ConfigLevel firstLevel = configImages.Levels[0];
      ConfigLevel prevLevel = parent.GetPreviousLevel(firstLevel);
      if (prevLevel == null) {
        SetLocked(false);
      } else {
        SetLocked(!prevLevel.Unlocked);
      }
    }
    
    protected override void OnClick() {
      base.OnClick();
      menuImages.SelectImages(this);
    }

    public ConfigImages GetConfig() {
      return configImages;
    }

    public override Sequence MoveToCenter(bool fromLeft, float delay) {
      Sequence seq = base.MoveToCenter(fromLeft, delay);
      int done = 0;
      int numLevels = configImages.Levels.Count;
      float donePercent = configImages.GetDoneProgress(out done);
      infoText.text = Utils.GetProgressInfoText(donePercent, done, numLevels);
      // With 4 levels the maximum is 12 stars, so 9 earned stars fill the bar to 0.75.
      int maxStars = numLevels * 3;
      int numStars = 0;
      for (int i = 0; i < numLevels; i++) {
        numStars += configImages.Levels[i].Stars;
      }
      float progress = (float)numStars / maxStars;
      starImage.fillAmount = progress;
      return seq;
    }
    public override void SetLocked(bool locked) {
      // In debug builds with allUnlocked set, lock changes are ignored.
      if (Debug.isDebugBuild && SingletonScriptable<ConfigDebug>.Instance.allUnlocked) {
        return;
      }
      base.SetLocked(locked);
      star.SetActive(!locked);
      infoText.gameObject.SetActive(!locked);
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      configImages = null;
    }
  }
}
