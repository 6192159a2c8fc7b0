/*
 * End-of-level results window. ShowWindow resets the displays and counts the time and taps up from
 * zero, tinting them green for a new best and red otherwise. It also wires the three buttons,
 * which stay disabled, and logs stats and analytics. When the time count finishes,
 * CheckShowRecords writes any new bests into the level config, pulses the new-best labels, grows
 * the earned stars, plays fanfare or fail, re-enables the buttons and saves prefs. KillTweeners
 * stops the pulsing loops on close or when the records are shown again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace RENVEVIA
{
    public class WindowGameOver : Window
    {
        [Space]
        public Button menuButton;
        public Button restartButton;
        public Button nextButton;
        [Space]
        public TextMeshProUGUI actualTimeText;
        public TextMeshProUGUI actualTapsText;
        [Space]
        public TextMeshProUGUI pbTimeText;
        public TextMeshProUGUI pbTapsText;
        [Space]
        public TextMeshProUGUI newPBTimeText;
        public TextMeshProUGUI newPBTapsText;
        [Space]
        public List<GameObject> stars = new List<GameObject>();
        [Space]
        public AudioAction fanfareSound;
        public AudioAction failSound;

        private ConfigLevel configLevel;
        /// <summary>
        /// Infinite yoyo fades for the new-best labels, held so they can be killed later.
        /// </summary>
        private Tweener timeRecordTweener;
        private Tweener tapRecordTweener;
        /// <summary>
        /// Set in ShowWindow; once the records are shown, the next button is enabled only when this
        /// is true.
        /// </summary>
        private bool hasNextAction;

        protected override void Awake()
        {
            base.Awake();

            Assert.IsAssigned(menuButton);
            Assert.IsAssigned(restartButton);
            Assert.IsAssigned(nextButton);
            Assert.IsAssigned(actualTimeText);
            Assert.IsAssigned(actualTapsText);
            Assert.IsAssigned(pbTimeText);
            Assert.IsAssigned(pbTapsText);
            Assert.IsAssigned(newPBTimeText);
            Assert.IsAssigned(newPBTapsText);
            Assert.IsAssigned(fanfareSound);
            Assert.IsAssigned(failSound);
        }

        public void ShowWindow(ConfigLevel config, UnityAction goToMenuAction, UnityAction restartAction, UnityAction nextAction, float timeElapsed, int taps, TweenCallback closeCallback = null)
        {
            base.ShowWindow(closeCallback);

            configLevel = config;

            float timeRecord = config.Time;
            int tapsRecord = config.Taps;

            // A negative stored best counts as no record, so any result is new. For example, a
            // best of 12.5 s with 10.2 s elapsed gives true, and 13 s elapsed gives false.
            bool timeIsNew = timeRecord < 0 || timeElapsed < timeRecord;
            bool tapsIsNew = tapsRecord < 0 || taps < tapsRecord;

            actualTimeText.text = "0";
            actualTimeText.color = Color.white;

            actualTapsText.text = "0";
            actualTapsText.color = Color.white;

            float animationTime = MainToolbox.GameValues.animationTime;

            // Stars start at zero scale and are grown later in CheckShowRecords; stars needs at
            // least three entries.
            for (int i = 0; i < 3; i++)
            {
                stars[i].transform.localScale = Vector3.zero;
            }

            actualTimeText.DOColor(timeIsNew ? Color.green : Color.red, animationTime);
            actualTapsText.DOColor(tapsIsNew ? Color.green : Color.red, animationTime);

            // The record check is chained to the end of the time count-up, so records, stars and
            // sounds appear only after it.
            actualTimeText.AnimateValue(0f, timeElapsed, null, animationTime, 0f, delegate {CheckShowRecords(config, timeElapsed, taps);});
            actualTapsText.AnimateValue(0, taps, animationTime);

            // Only a positive best is shown here; zero or negative shows dashes.
            pbTimeText.text = timeRecord > 0f ? string.Format("Best: {0:#,0.000}", timeRecord) : "Best: ---"; 
            pbTapsText.text = tapsRecord > 0 ?  "Best: " + Utils.GetNumber(tapsRecord, 12) : "Best: ---"; 

            newPBTimeText.gameObject.SetActive(false);
            newPBTapsText.gameObject.SetActive(false);

            // Listeners are cleared each time so repeated showings do not stack handlers. On each
            // button the window closes and an ad check runs before the caller's action.
            menuButton.onClick.RemoveAllListeners();
            menuButton.onClick.AddListener(GoToMenu);
            menuButton.onClick.AddListener(CheckShowAd);
            if(goToMenuAction != null)
                menuButton.onClick.AddListener(goToMenuAction);

            restartButton.onClick.RemoveAllListeners();
            restartButton.onClick.AddListener(CloseWindow);
            restartButton.onClick.AddListener(CheckShowAd);
            if(restartAction != null)
                restartButton.onClick.AddListener(restartAction);

            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(CloseWindow);
            nextButton.onClick.AddListener(CheckShowAd);
            hasNextAction = nextAction != null;
            if(hasNextAction)
                nextButton.onClick.AddListener(nextAction);

            MainToolbox.Stats.IncStat(Stats.StatsLong.gamesPlayed, 1);

            menuButton.interactable = false;
            restartButton.interactable = false;
            nextButton.interactable = false;

            MainToolbox.Analytics.LogEvent(Analytics.Category.Windows, Analytics.Action.open, "gameOver");
            MainToolbox.Analytics.LogEvent(Analytics.Category.Game, Analytics.Action.levelDone, configLevel.PrefsIdPreffix);
            MainToolbox.Analytics.LogEvent(Analytics.Category.Level.ToString(), configLevel.PrefsIdPreffix, (long)timeElapsed);
        }

        private void CheckShowRecords(ConfigLevel config, float timeElapsed, int taps)
        {
            float timeRecord = config.Time;
            int tapsRecord = config.Taps;

            // Recomputed from config, which still holds the old bests because ShowWindow writes
            // nothing to it.
            bool timeIsNew = timeRecord < 0 || timeElapsed < timeRecord;
            bool tapsIsNew = tapsRecord < 0 || taps < tapsRecord;

            float animationTime = 1f;

            KillTweeners();

            newPBTimeText.gameObject.SetActive(timeIsNew);
            newPBTimeText.SetAlpha(0f);
            newPBTapsText.gameObject.SetActive(tapsIsNew);
            newPBTapsText.SetAlpha(0f);
            
            if(timeIsNew)
            {
                config.Time = timeElapsed;
                // Fades the label's alpha from 0 to 1 over one second and back, forever. The taps
                // label starts half a second later, so the two pulse out of step.
                timeRecordTweener = DOTween.To(() => {return 0;}, delegate(float a) {newPBTimeText.SetAlpha(a);}, 1f, animationTime).SetLoops(-1, LoopType.Yoyo);
                MainToolbox.Stats.IncStat(Stats.StatsLong.newRecords, 1);
            }

            if(tapsIsNew)
            {
                config.Taps = taps;
                tapRecordTweener = DOTween.To(() => {return 0;}, delegate(float a) {newPBTapsText.SetAlpha(a);}, 1f, animationTime).SetDelay(animationTime * .5f).SetLoops(-1, LoopType.Yoyo);
                MainToolbox.Stats.IncStat(Stats.StatsLong.newRecords, 1);
            }
        
            // Read after any new best has been written to config. With Stars = 2, stars 0 and 1
            // grow to full scale over 0.3 s at delays of 0 and 0.4 s, and star 2 stays hidden.
            int stars = config.Stars;

            for(int i = 0; i < 3; i++)
            {
                bool setStar = stars >= i + 1;

                if(setStar)
                {
                    this.stars[i].transform.DOScale(1f, 0.3f).SetDelay(i * 0.4f);
                }
            }

            if(timeIsNew || tapsIsNew)
            {
                fanfareSound.Play();
            }
            else
            {
                failSound.Play();
            }

            menuButton.interactable = true;
            restartButton.interactable = true;
            nextButton.interactable = hasNextAction;

            // Saves through the level's ConfigImages after the config fields were updated above.
            configLevel.ConfigImages.SavePrefs();
        }

        private void KillTweeners()
        {
            if(timeRecordTweener != null)
            {
                // Both the stored tweeners and any tweens targeting the labels' GameObjects are
                // killed, and the fields are nulled so a second call skips them.
                timeRecordTweener.Pause();
                timeRecordTweener.Kill();
                timeRecordTweener = null;
            }

            if(tapRecordTweener != null)
            {
                tapRecordTweener.Pause();
                tapRecordTweener.Kill();
                tapRecordTweener = null;
            }

            DOTween.Kill(newPBTimeText.gameObject);
            DOTween.Kill(newPBTapsText.gameObject);
        }

        protected override void CloseWindow()
        {
            // The pulsing loops never end on their own, so they are stopped before the base close.
            KillTweeners();

            base.CloseWindow();
        }
        
        private void GoToMenu()
        {
            CloseWindow();
        }
    }
}
