/*
 * Small helpers used across the game. Some show or hide a GameObject. Some set one part of a
 * struct-valued Unity property: they copy the struct, change one field and assign it back. Others
 * start DOTween tweens that fade a graphic or count a number up in a text. The last two randomise
 * lists with UnityEngine.Random. No method keeps state; each works only on the object or list
 * passed to it.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
	public static class Extensions
	{
		public static void Activate(this GameObject gameObject)
		{
			gameObject.SetActive(true);
		}

		public static void Deactivate(this GameObject gameObject)
		{
			gameObject.SetActive(false);
		}

		public static void SetAlpha(this Graphic graphic, float alpha)
		{
			// color returns a copy of the struct, so the alpha is changed on the copy and the
			// whole color assigned back.
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}

		/// <summary>
		/// Fades to fully visible (show) or fully transparent after delay.
		/// </summary>
		public static Tweener AnimateAlpha(this Graphic graphic, bool show, float time, float delay, TweenCallback callback = null)
		{
			return graphic.DOFade(show ? 1f : 0f, time).SetDelay(delay).OnComplete(callback);
		}

		/// <summary>
		/// Counts the shown number up (or down) as grouped digits; the last frame shows exactly to.
		/// </summary>
		public static Tweener AnimateValue(this TMP_Text text, long from, long to, float time)
		{
			text.text = Utils.GetNumber(from);
			// The getter always returns 0, so the tween runs t from 0 to 1 and the text shows from
			// plus the rounded share of the difference. For example, 100 to 250 at t = 0.5 shows
			// 175, and t = 1 shows exactly 250.
			return DOTween.To(() => 0f, t => text.text = Utils.GetNumber(from + (long)System.Math.Round((to - from) * (double)t)), 1f, time);
		}

		public static Tweener AnimateValue(this TMP_Text text, float from, float to, string format, float time, float delay, TweenCallback callback)
		{
			// With no format given, 1234.5 shows as "1,234.500"; InvariantCulture keeps the comma
			// and point the same under any locale.
			format = format ?? "#,0.000";
			text.text = from.ToString(format, CultureInfo.InvariantCulture);
			return DOTween.To(() => from, value => text.text = value.ToString(format, CultureInfo.InvariantCulture), to, time)
				.SetDelay(delay).OnComplete(callback);
		}

		public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
		{
			// anchoredPosition is a struct, so x is changed on a copy, which is written back
			// whole.
			Vector2 position = rectTransform.anchoredPosition;
			position.x = x;
			rectTransform.anchoredPosition = position;
		}

		public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
		{
			Vector2 position = rectTransform.anchoredPosition;
			position.y = y;
			rectTransform.anchoredPosition = position;
		}

		public static void ClearItems<T>(this List<T> list)
		{
			list.Clear();
		}

		/// <summary>
		/// Fisher-Yates shuffle with UnityEngine.Random.
		/// </summary>
		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// The int Range excludes its upper bound, so i + 1 lets j equal i and an element
				// may stay in place.
				int j = Random.Range(0, i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}

		public static int RandomIndex<T>(this List<T> list)
		{
			return Random.Range(0, list.Count);
		}
	}
}
