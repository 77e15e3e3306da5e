/*
 * Animates one subtitle line inside a container. It fades in the first time it is processed and
 * slides its vertical offsets toward a target, keeping a 20-unit inset on each side. With a
 * positive duration it fades out after that many seconds, notifies its owner and destroys itself.
 * The owner calls Init first, then SetYPosition and Process each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions.Comparers;
using System.Collections;
using System;

public class SubtitleTextUI : MonoBehaviour
{
	[Tooltip("Curve for animating the alpha Show/Hide")]
	public AnimationCurve alphaCurve;
	[Tooltip("Alpha animation time")]
	public float alphaTime = 0.2f;

	[HideInInspector]
	public Text element;

	string text;
	float showTimeCurrent = 0f;
	float showTimeDuration = 1f;
	bool autoRemove = false;
	private bool launched = false;
	float lastY = 0;
	float wantedY = 0;
	CanvasGroup group;
	Action<SubtitleTextUI> onRemove;
	float smoothVelocity = 0;
	float positionSmoothSpeed = 0.065f;


	void Awake()
	{
		element = GetComponent<Text>();
		group = GetComponent<CanvasGroup>();
	}

	public void Init(RectTransform container, string _text, float _positionSmoothSpeed, float duration = -1, Action<SubtitleTextUI> onRemoveAction = null)
	{
		text = _text;
		// A duration that is not positive keeps the 1-second default and turns off automatic
		// removal.
		if (duration > 0)
		{
			showTimeDuration = duration;
		}
		positionSmoothSpeed = _positionSmoothSpeed;
		element.text = text;
		element.rectTransform.SetParent(container.GetComponent<RectTransform>());

		element.rectTransform.offsetMin = new Vector2(20, element.rectTransform.offsetMin.y);
		element.rectTransform.offsetMax = new Vector2(-20, element.rectTransform.offsetMax.y);
		autoRemove = duration > 0;
		onRemove = onRemoveAction;
	}

	public void SetYPosition(float y)
	{
		wantedY = y;
		// A target at or above the current Y, or within 0.1 of it, is applied at once. A lower
		// target is left for Process to approach smoothly, for example from 50 down toward 30.
		if (FloatComparer.AreEqual(lastY, wantedY, 0.1f) || lastY < wantedY)
		{
			lastY = wantedY;
			element.rectTransform.offsetMin = new Vector2(20, wantedY - element.rectTransform.sizeDelta.y);
			element.rectTransform.offsetMax = new Vector2(-20, wantedY);
		}
	}

	public void Process()
	{
		if (!launched)
		{
			Show(true);
			launched = true;
		}

		showTimeCurrent += Time.deltaTime;

		//Position UPDATE
		if (lastY > wantedY)
		{
			lastY = Mathf.SmoothDamp(lastY, wantedY, ref smoothVelocity, positionSmoothSpeed);
			element.rectTransform.offsetMin = new Vector2(20, lastY - element.rectTransform.sizeDelta.y);
			element.rectTransform.offsetMax = new Vector2(-20, lastY);
		}

		//TimeCount
		if (showTimeCurrent >= showTimeDuration && autoRemove)
		{
			autoRemove = false;
			Show(false);
		}
	}

	public void Show(bool show)
	{
		// Only hiding passes Remove as the callback, so the object is destroyed after it fades
		// out.
		Action action = show ? (Action)null : Remove;
		StartCoroutine(AnimateGroupAlpha(show, alphaTime, alphaCurve, action));
	}

	private void Remove()
	{
		if (onRemove != null)
		{
			onRemove(this);
		}

		Destroy(gameObject);
	}

	IEnumerator AnimateGroupAlpha(bool up, float totatlTime, AnimationCurve curve, Action callback = null)
	{
		float showT = 0;
		element.gameObject.SetActive(true);
		while (showT < totatlTime)
		{
			showT += Time.deltaTime;
			float value;
			if (up)
			{
				// On the last frame showT can pass totatlTime, so the curve may be evaluated
				// slightly past 1.
				value = curve.Evaluate(showT / totatlTime);
			}
			else
			{
				value = 1 - curve.Evaluate(showT / totatlTime);
			}
			group.alpha = value;
			yield return null;
		}
		if (callback != null)
		{
			callback();
		}
		if (!up)
		{
			element.gameObject.SetActive(false);
		}
	}
}
