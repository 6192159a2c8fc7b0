/*
 * Root menu controller that holds the sprite and sound lists the submenus look up by name, and
 * starts the Facebook SDK. Start hides and initialises each of the four submenus in turn, forces a
 * canvas layout pass, then shows only the modes menu. The three lookup methods scan their list in
 * order and return the first asset whose name matches, or null when none does.
 */
using DG.Tweening;
using Facebook.Unity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RENVEVIA
{
  public class Menu : MonoBehaviour
  {
    [Header("Image Sprites")]
    public List<Sprite> imageSprites = new List<Sprite>();

    [Header("Level Sprites")]
    public List<Sprite> levelSprites = new List<Sprite>();

    [Header("Sounds")]
    public List<AudioClip> audioClips = new List<AudioClip>();

    [Space]
    public GameObject fpsDisplay;

    [Space]
    public MenuModes menuModes;

    public MenuImages menuImages;
    public MenuLevels menuLevels;
    public MenuGame menuGame;

    #region Monobehaviour

    protected void Awake()
    {
      Assert.IsAssigned(fpsDisplay);
      Assert.IsAssigned(menuModes);
      Assert.IsAssigned(menuImages);
      Assert.IsAssigned(menuLevels);
      Assert.IsAssigned(menuGame);

      // The FPS counter appears only in development builds.
      fpsDisplay.SetActive(Debug.isDebugBuild);

      // An SDK that is already initialised only needs the app activation event; otherwise
      // activation waits for InitCallback.
      if (!FB.IsInitialized)
      {
        FB.Init(InitCallback);
      }
      else
      {
        FB.ActivateApp();
      }
    }

    void Start()
    {
      menuModes.gameObject.SetActive(false);
      menuModes.Init();
      menuImages.gameObject.SetActive(false);
      menuImages.Init();
      menuLevels.gameObject.SetActive(false);
      menuLevels.Init();
      menuGame.gameObject.SetActive(false);
      menuGame.Init();
      // Each submenu is initialised while inactive; the forced update lays out the canvases before
      // the modes menu becomes visible.
      Canvas.ForceUpdateCanvases();

      menuModes.gameObject.SetActive(true);
    }

    #endregion Monobehaviour

    #region FB GAME SDK

    private void InitCallback()
    {
      if (FB.IsInitialized)
      {
        FB.ActivateApp();
        Debug.Log("#### Facebook SDK Initialized");
      }
      else
      {
        Debug.Log("#### Failed to Initialize the Facebook SDK");
      }
    }

    #endregion FB GAME SDK

    #region Load Resources

    /// <summary>
    /// The name match is exact and case-sensitive, so "Cat" will not find a sprite named "cat".
    /// </summary>
    public Sprite GetImagesSprite(string name)
    {
      Sprite need = null;
      for (int i = 0; i < imageSprites.Count; i++)
      {
        if (imageSprites[i].name == name)
        {
          need = imageSprites[i];
          break;
        }
      }
      return need;
    }

    public Sprite GetLevelSprite(string name)
    {
      Sprite need = null;
      for (int i = 0; i < levelSprites.Count; i++)
      {
        if (levelSprites[i].name == name)
        {
          need = levelSprites[i];
          break;
        }
      }
      return need;
    }

    public AudioClip GetAudioClip(string name)
    {
      AudioClip need = null;
      for (int i = 0; i < audioClips.Count; i++)
      {
        if (audioClips[i].name == name)
        {
          need = audioClips[i];
          break;
        }
      }
      return need;
    }

    #endregion Load Resources
  }
}
