using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA {
  /// <summary>
  /// The levels of the chosen image set, with their stars. A level is locked until the level
  /// before it in the mode is unlocked; choosing one starts it in MenuGame.
  /// </summary>
  public class MenuLevels : MenuMonoBehaviour {

    //***************************************** INSPECTOR FIELDS
    [Header("Levels")]
    [Space] public List<MenuIcon> levelIcons = new List<MenuIcon>();

    //***************************************** PROPERTIES/FIELDS
    private ConfigImages configImages;

    protected override void Awake() {
      base.Awake();
      for (int i = 0; i < levelIcons.Count; i++) {
        // A copy per icon, so each listener keeps its own index.
        int index = i;
        levelIcons[i].GetComponent<Button>().onClick.AddListener(() => SelectLevel(index));
      }
    }

    public void SetImages(ConfigImages images) {
      configImages = images;
    }

    private void SelectLevel(int index) {
      menu.menuGame.SetConfigs(configImages, configImages.Levels[index]);
      MoveToLeft(null);
      menu.menuGame.MoveToCenter(false, null);
    }

    // Refreshed on every show, so a won level unlocks the next one at once.
    protected override void OnStartShow(bool fromLeft) {
      base.OnStartShow(fromLeft);
      // Back from the game: "next level" may have moved on to another image set.
      if (fromLeft && menu.menuGame.ConfigImages != null) {
        configImages = menu.menuGame.ConfigImages;
      }
      List<ConfigLevel> levels = configImages.Levels;
      for (int i = 0; i < levelIcons.Count; i++) {
        MenuIcon icon = levelIcons[i];
        if (i >= levels.Count) {
          icon.Dectivate();
          continue;
        }
        ConfigLevel prevLevel = levels[i].GetModeConfig().GetPreviousLevel(levels[i]);
        icon.GetImage().sprite = menu.GetLevelSprite(levels[i].Icon);
        icon.SetLocked(prevLevel != null && !prevLevel.Unlocked);
        icon.GetComponentInChildren<TextMeshProUGUI>(true).text = levels[i].Stars + " / 3";
        icon.MoveToCenter(fromLeft, i * 0.03f);
      }
    }

    protected override void OnStartHide() {
      base.OnStartHide();
      for (int i = 0; i < levelIcons.Count; i++) {
        if (levelIcons[i].gameObject.activeSelf) {
          levelIcons[i].MoveToLeft();
        }
      }
    }
  }
}
