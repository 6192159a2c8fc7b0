/*
 * Shows a yes/no dialog whose buttons close the window and then run an optional action. The
 * listeners are rebuilt on every show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using DG.Tweening;
using UnityEngine.Events;

namespace RENVEVIA {
	public class WindowYesNo : Window {
		[Space]
		public Button yesButton;
		public Button noButton;

		protected override void Awake() {
			base.Awake();

			Assert.IsAssigned(yesButton);
			Assert.IsAssigned(noButton);
		}

		public void ShowWindow( UnityAction yesAction, UnityAction noAction, TweenCallback closeCallback = null) {
			base.ShowWindow(closeCallback);

			// Clearing first stops actions from an earlier show from piling up when the window is
			// reused.
			yesButton.onClick.RemoveAllListeners();
			yesButton.onClick.AddListener( CloseWindow);

			if (yesAction != null) {
				yesButton.onClick.AddListener(yesAction);
			}

			noButton.onClick.RemoveAllListeners();
			noButton.onClick.AddListener(CloseWindow);

			if (noAction != null) {
				noButton.onClick.AddListener(noAction);
			}
		}
	}

}
