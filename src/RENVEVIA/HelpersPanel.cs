/*
 * Shows how many find helpers the player has and spends one when its button is pressed; when none
 * are left, the click goes to the game menu's pause action instead. Awake wires the button.
 * RefreshInfo redraws the count and the infinity and film icons from PlayerInfo. EnableButtons
 * switches the button and its icon tint together. A successful click lowers the stored count,
 * redraws, starts the helper on MenuGame and locks the button until a later RefreshInfo(true)
 * unlocks it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RENVEVIA
{
  public class HelpersPanel : MonoBehaviour
  {
    [Space]
    public MenuGame menuGame;

    [Space]
    public Button findButton;

    public Image findIcon;
    public Graphic filmIcon;
    public TextMeshProUGUI findText;
    public GameObject infinityIcon;

    private MainToolbox mainToolbox;
    private AudioSource audioSource;
    /// <summary>
    /// Half-transparent purple tint (about 0.78, 0, 0.78) for the icon while the button is locked.
    /// </summary>
    private Color disabledColor = new Color(200 / 255f, 0, 200 / 255f, .5f);

    MainToolbox MainToolbox
    {
      get
      {
        // Resolved on first use and cached for later calls.
        if (mainToolbox == null)
        {
          mainToolbox = MainToolbox.Instance;
        }
        return mainToolbox;
      }
    }

    #region Monobehaviour

    private void Awake()
    {
      Assert.IsAssigned(menuGame);
      Assert.IsAssigned(findButton);
      Assert.IsAssigned(findIcon);
      Assert.IsAssigned(filmIcon);
      Assert.IsAssigned(infinityIcon);
      Assert.IsAssigned(findText);

      findButton.onClick.AddListener(FindButtonClick);
      // Expects an AudioSource on the same GameObject for the click sound.
      audioSource = GetComponent<AudioSource>();
    }

    #endregion Monobehaviour

    #region Main Buttons

    void FindButtonClick()
    {
      var findHelpers = MainToolbox.PlayerInfo.FindHelpers;
      if (findHelpers == 0)
      {
        menuGame.PauseButtonClick();
      }
      else
      {
        // With 3 helpers the stored count becomes 2; passing false redraws the text without
        // unlocking the button or showing the film icon.
        findHelpers--;
        MainToolbox.PlayerInfo.FindHelpers = findHelpers;
        RefreshInfo(false);
        menuGame.StartFindHelper();

        EnableButtons(false);

        // Stop first so a repeated click restarts the sound from its beginning.
        audioSource.Stop();
        audioSource.Play();
      }
    }

    #endregion Main Buttons

    void EnableButtons(bool en)
    {
      findButton.interactable = en;

      findIcon.color = en ? Color.magenta : disabledColor;
    }

    public void RefreshInfo(bool onShow)
    {
      var findHelpers = MainToolbox.PlayerInfo.FindHelpers;
      findText.text = Utils.GetNumber(findHelpers, 12);

      filmIcon.gameObject.SetActive(false);

      var isInfinity = MainToolbox.PlayerInfo.InfinityVisions;
      infinityIcon.SetActive(isInfinity);
      findText.gameObject.SetActive(!isInfinity);

      if (onShow)
      {
        EnableButtons(true);

        // The film icon appears only when the count is zero.
        filmIcon.gameObject.SetActive(findHelpers == 0);
        if (filmIcon.gameObject.activeSelf)
        {
          filmIcon.SetAlpha(1);
          // Kills earlier tweens on this graphic so repeated shows do not stack fade loops; the
          // new loop fades from 1 to 0.5 and back every second, forever.
          DOTween.Kill(filmIcon);
          filmIcon.DOFade(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
        }
      }
    }

    private void OnDestroy()
    {
      mainToolbox = null;
      audioSource = null;
    }
  }
}
