/*
 * Shows level progress as an animated slider. Refresh sets the target fraction and the shape count
 * text. Update eases the shown value toward the target each frame, updating the slider, the
 * red-to-green fill colour and the percentage text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace RENVEVIA
{
	public class SliderProgress : MonoBehaviour
	{
		[Space]
		public Slider progress;
		public Image progressFill;
		public TextMeshProUGUI progressText;
		public TextMeshProUGUI shapesTest;

		float lastProgress;
		float wantedProgress;

		void Awake()
		{
			progressText.text = "0.0 %";
			shapesTest.text = "0 / 0";
		}

		private void Update()
		{
			// Speed grows with the remaining distance, so the bar slows as it nears the target.
			// Example: going from 0 to 0.5 gives speed 2.5 per second, about 0.042 per frame at 60
			// fps.
			float speed = Mathf.Abs(wantedProgress - lastProgress) * 5f;
			float p = Mathf.MoveTowards(lastProgress, wantedProgress, speed * Time.deltaTime);
			// Tiny changes are skipped so the UI isn't rewritten every frame once the target is
			// reached.
			if (!Mathf.Approximately(p, lastProgress))
			{
				lastProgress = p;
				progress.value = p;
				progressFill.color = Color.Lerp(Color.red, Color.green, p);
				progressText.text = string.Format("{0:0.0} %", p * 100f);
			}
		}

		public void Refresh(int shapesDone, int shapesCount)
		{
			// A zero count keeps the previous target, avoiding division by zero; the text still
			// shows "0 / 0".
			if (shapesCount != 0)
			{
				wantedProgress = shapesDone / (float)shapesCount;
			}
			shapesTest.text = string.Format("{0} / {1}", shapesDone, shapesCount);
		}

		public void SetTextsColor(Color color)
		{
			progressText.color = color;
			shapesTest.color = color;
		}
	}
}
