/*
 * Switches a panel from tutorial text to progress images. Awake hides both. Start shows the images
 * right away when the tutorial is already done; otherwise Refresh does the switch. refreshed makes
 * the switch happen at most once.
 */
using UnityEngine;

namespace RENVEVIA
{
	public class ProgressImages : MonoBehaviour
	{
		[Space]
		public TutorialText tutorialText;
		public GameObject images;
		bool refreshed;

		void Awake()
		{
			Assert.IsAssigned(tutorialText);
			Assert.IsAssigned(images);

			tutorialText.gameObject.Deactivate();
			images.Deactivate();
		}

		void Start()
		{
			bool tut = SingletonPersistent<MainToolbox>.Instance.Settings.TutorialDone;
			if (tut)
			{
				tutorialText.gameObject.Deactivate();
				images.Activate();
				refreshed = true;
			}
		}

		public void ShowTutorial()
		{
			tutorialText.Show();
		}

		public void Refresh()
		{
			if (refreshed)
			{ 
				return;
			}

			refreshed = true;
			// refreshed is set even when the text isn't active, so a later Refresh will not switch
			// even if the text is shown after this call.
			if (tutorialText.gameObject.activeSelf)
			{
				tutorialText.gameObject.Deactivate();
				images.Activate();
			}
		}
	}
}
