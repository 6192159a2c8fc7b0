using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA {
  /// <summary>
  /// The main screen: one button per public play mode, showing its name and progress, and the
  /// settings panel with the stats and shop windows.
  /// </summary>
  public class MenuModes : MenuMonoBehaviour {

    //***************************************** INSPECTOR FIELDS
    [Header("Modes")]
    [Space] public List<Button> modeButtons = new List<Button>();

    [Space] public SettingsPanel settingsPanel;
    public Button statsButton;
    public Button shopButton;

    [Space] public WindowStats windowStats;
    public WindowShop windowShop;

    protected override void Awake() {
      base.Awake();
      {
        Assert.IsAssigned(settingsPanel);
        Assert.IsAssigned(statsButton);
        Assert.IsAssigned(shopButton);
        Assert.IsAssigned(windowStats);
        Assert.IsAssigned(windowShop);

        for (int i = 0; i < modeButtons.Count; i++) {
          // A copy per button, so each listener keeps its own index.
          int index = i;
          modeButtons[i].onClick.AddListener(() => SelectMode(index));
        }
        statsButton.onClick.AddListener(() => windowStats.ShowWindow(null));
        // A purchase in the shop may turn ads off, so the no-ads button is re-checked on close.
        shopButton.onClick.AddListener(() => windowShop.ShowWindow(settingsPanel.RefreshButtons));
      }
    }

    protected override void Start() {
      base.Start();
      // The main screen is only switched on by Menu; this runs its show so it becomes usable.
      MoveToCenter(false, null);
    }

    protected override void OnStartShow(bool fromLeft) {
      base.OnStartShow(fromLeft);
      settingsPanel.RefreshButtons();

      List<ConfigMode> modes = MainToolbox.ConfigMain.PlayModes;
      for (int i = 0; i < modeButtons.Count; i++) {
        bool used = i < modes.Count;
        modeButtons[i].gameObject.SetActive(used);
        if (!used) {
          continue;
        }
        ConfigMode.ProgressInfo info = modes[i].GetProgressInfo();
        modeButtons[i].GetComponentInChildren<TextMeshProUGUI>(true).text =
            modes[i].Name + "\n" + Utils.GetProgressInfoText(info.progress, info.done, info.count);
      }
    }

    private void SelectMode(int index) {
      ConfigMode mode = MainToolbox.ConfigMain.PlayModes[index];
      // A mode named after a Grid.Mode (firefly) plays in it.
      if (Enum.IsDefined(typeof(Grid.Mode), mode.Name)) {
        mode.SetMode(Enum.Parse<Grid.Mode>(mode.Name));
      }
      menu.menuImages.SetMode(mode);
      MoveToLeft(null);
      menu.menuImages.MoveToCenter(false, null);
    }
  }
}
