/*
 * Persistent singleton that owns the game's shared state objects, such as player info, settings,
 * server values, stats, analytics and game values. It also holds the configuration, ad and
 * purchase services that other components reach through Instance. Init sets the encryption key and
 * the main config, Awake starts the Firebase-backed server values and the ad manager, and Start
 * attaches the purchase manager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RENVEVIA
{
  public class MainToolbox : SingletonPersistent<MainToolbox>
  {
    public PlayerInfo PlayerInfo { get; private set; } = new PlayerInfo();
    public Settings Settings { get; private set; } = new Settings();
    public ServerValues ServerValues { get; private set; } = new ServerValues();
    public Stats Stats { get; private set; } = new Stats();
    public Analytics Analytics { get; private set; } = new Analytics();
    public GameValues GameValues { get; private set; } = new GameValues();

    public AdMobManager Ads => SingletonPersistent<AdMobManager>.Instance;
    public ConfigDebug ConfigDebug { get; private set; }
    public ConfigMain ConfigMain { get; private set; }
    public IAPManager IAPManager { get; private set; }

    protected override void Init()
    {
      base.Init();
      ObscuredPrefs.CryptoKey = "CRYPTO_KEY_PLACEHOLDER";
      ConfigMain = new ConfigMain(null, "main");
    }

    #region Monobehaviour

    private void Awake()
    {
      // Read here on the main thread, since the Firebase continuation may run on another thread.
      var currentAppVersion = Application.version;
      FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
      {
        var dependencyStatus = task.Result;
        // Server values are set up only when Firebase reports its dependencies available.
        if (dependencyStatus == DependencyStatus.Available)
        {
          ServerValues.Init(currentAppVersion);
        }
      });
      Ads.StartManager();
    }

    private void Start()
    {
      GameObject iapGO = new GameObject("IAP");
      // Parented to the toolbox so the purchase manager lives and is destroyed with it.
      iapGO.transform.parent = transform;
      IAPManager = iapGO.AddComponent<IAPManager>();
    }

    #endregion Monobehaviour

    /// <summary>
    /// Returns false when no ad is ready; otherwise returns whatever ShowAd reports.
    /// </summary>
    public bool CheckShowInterstitial()
    {
      if (!Ads.IsAdAvailable()) return false;

      return Ads.ShowAd();
    }
  }
}
