/*
 * Fills a statistics window each time it is shown. Every counter is first set to zero text and
 * then tweened up to its stored value over the shared animation time. Time and taps use their own
 * setters. The taps line also reads tapsSpeed, which a parallel tween raises, so the count and the
 * rate climb together. Level progress and star totals are summed over every play mode and shown as
 * percentages with counts, and each opening is logged to analytics.
 */
using UnityEngine;
using UnityEngine.Assertions;
using TMPro;
using DG.Tweening;

namespace RENVEVIA {

	public class WindowStats : Window {
		[Space]
		public TextMeshProUGUI gamesPlayedText;
		public TextMeshProUGUI timeInGameText;
		public TextMeshProUGUI tapsText;
		public TextMeshProUGUI starsText;
		public TextMeshProUGUI newRecords;
		public TextMeshProUGUI helpersText;

		public TextMeshProUGUI progressText;

		[Space]
		public TextMeshProUGUI versionText;

		/// <summary>
		/// Taps per minute, tweened up from zero and read by SetTapsText on each step of the taps
		/// tween.
		/// </summary>
		float tapsSpeed;

		protected override void Awake() {
			base.Awake();

			Assert.IsAssigned(gamesPlayedText);
			Assert.IsAssigned(timeInGameText);
			Assert.IsAssigned(tapsText);
			Assert.IsAssigned(starsText);
			Assert.IsAssigned(newRecords);
			Assert.IsAssigned(helpersText);
			Assert.IsAssigned(progressText);
			Assert.IsAssigned(versionText);

			// Set once on wake and shows the application version.
			versionText.text = string.Format("game version: {0}, <u><link=\"http://www.lanmerel.com/privacy_policy.html\">Privacy Policy</link></u>", Application.version);
		}

		public override void ShowWindow( TweenCallback closeCallback) {
			base.ShowWindow(closeCallback);

			Stats stats = MainToolbox.Stats;
			float animTime = MainToolbox.GameValues.animationTime;

			gamesPlayedText.text = "0";
			long gamesPlayed = stats.GetStat(Stats.StatsLong.gamesPlayed);
			gamesPlayedText.AnimateValue(0, gamesPlayed, animTime);

			timeInGameText.text = "0 s";
			float timeInGame = stats.GetStat(Stats.StatsFloat.timeInGame);
			DOTween.To(()=> 0f, (s) => SetTimeText(s), timeInGame, animTime);

			tapsText.text = "0";
			// Reset so a reopened window starts the rate from zero; it stays zero when no play
			// time is recorded.
			tapsSpeed = 0f;
			long taps = stats.GetStat(Stats.StatsLong.taps);

			if (timeInGame > 0f) {
				// Example: 120 s and 300 taps give 2 minutes, so 150 taps per minute.
				float minutes = timeInGame / 60f;
				float speed = taps / minutes;
				DOTween.To(() => 0f, (s) => tapsSpeed = s, speed, animTime);
			}

			DOTween.To(() => 0f, (t) => SetTapsText(t), taps, animTime);

			newRecords.text = "0";
			long records = stats.GetStat(Stats.StatsLong.newRecords);
			newRecords.AnimateValue(0, records, animTime);

			helpersText.text = "0";
			long helpers = stats.GetStat(Stats.StatsLong.helpers);
			helpersText.AnimateValue(0, helpers, animTime);

			progressText.text = "0 %";

			ConfigMain config = MainToolbox.ConfigMain;

			int done = 0, count = 0, stars = 0;

			for (int i = 0; i < config.PlayModes.Count; i++) {
				var progressInfo = config.PlayModes[i].GetProgressInfo();
				done += progressInfo.done;
				count += progressInfo.count;
				stars += progressInfo.stars;
			}

			float percent = (float)done / count;
			// Each level can hold up to three stars, so the star maximum is three times the level
			// count.
			float percentStars = (float)stars / (count * 3);
			starsText.text = string.Format("{0:#,0.00}% <size=40>({1} / {2})</size>", percentStars * 100f, Utils.GetNumber(stars), Utils.GetNumber(count*3));
			progressText.text = string.Format("{0:#,0.00}% <size=40>({1} / {2})</size>", percent * 100f, Utils.GetNumber(done), Utils.GetNumber(count));

			MainToolbox.Analytics.LogEvent(Analytics.Category.Windows, Analytics.Action.open, "stats");
		}

		void SetTapsText(float taps) {
			tapsText.text = string.Format("{0} <size=40>({1:0.0} taps/min)</size>", Utils.GetNumber((long)taps), tapsSpeed);
		}

		void SetTimeText(float secs) {
			// Example: 125.7 s truncates to 125 and shows as 2 m 5 s.
			int secsInt = (int)secs;
			int mins = secsInt / 60;
			int restSecs = secsInt % 60;

			timeInGameText.text = string.Format("{0} m {1} s", Utils.GetNumber(mins), restSecs);
		}
	}

}
