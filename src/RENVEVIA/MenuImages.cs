using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RENVEVIA {
  /// <summary>
  /// The image sets of the chosen play mode, one icon each, with their progress and stars. A set
  /// is locked until the level before its first one is unlocked.
  /// </summary>
  public class MenuImages : MenuMonoBehaviour {

    //***************************************** INSPECTOR FIELDS
    [Header("Images")]
    [Space] public List<MenuImageIcon> imageIcons = new List<MenuImageIcon>();

    //***************************************** PROPERTIES/FIELDS
    private ConfigMode configMode;

    public void SetMode(ConfigMode mode) {
      configMode = mode;
    }

    public void SelectImages(MenuImageIcon icon) {
      menu.menuLevels.SetImages(icon.GetConfig());
      MoveToLeft(null);
      menu.menuLevels.MoveToCenter(false, null);
    }

    // Refreshed on every show, so locks and progress follow the levels just played.
    protected override void OnStartShow(bool fromLeft) {
      base.OnStartShow(fromLeft);
      List<ConfigImages> images = configMode.Images;
      for (int i = 0; i < imageIcons.Count; i++) {
        MenuImageIcon icon = imageIcons[i];
        if (i >= images.Count) {
          icon.Dectivate();
          continue;
        }
        icon.Refresh(images[i], menu.GetImagesSprite(images[i].Icon));
        icon.RefreshLocked();
        icon.MoveToCenter(fromLeft, i * 0.05f);
      }
    }

    protected override void OnStartHide() {
      base.OnStartHide();
      // Only shrunk: Refresh takes the icon's current place as its resting place, so the icons
      // must not be moved away (as MenuIcon.MoveToLeft does).
      for (int i = 0; i < imageIcons.Count; i++) {
        if (imageIcons[i].gameObject.activeSelf) {
          imageIcons[i].RectTransform.DOScale(Vector3.zero, AnimationTime * 0.5f);
        }
      }
    }
  }
}
