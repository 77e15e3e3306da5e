/*
 * Manages a stack of subtitles in one container panel, reached through a static instance set in
 * Awake. Each frame it fades the panel background, resizes the panel with SmoothDamp to fit all
 * lines plus padding and separation, and lays the lines out from the top. It then processes only
 * the lines that fit inside the current height. AddText creates a subtitle and raises the wanted
 * alpha; when a line removes itself it is dropped from the list, and an empty list fades the
 * background out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SubtitlesUI : MonoBehaviour
{
	private float smoothVelocity = 0;

	public static SubtitlesUI instance;

	[Tooltip("Subtitles Panel UI Container")]
	[Header("References")]
	public RectTransform container;
	[Tooltip("Default Subtitle prefab")]
	public GameObject defaultSubtitlePrefab;

	[Header("Animation Settings")]
	[Tooltip("Curve for animating the alpha Show/Hide")]
	public AnimationCurve alphaCurve;
	[Tooltip("Alpha animation Duration ")]
	public float showHideDuration = 0.3f;
	[Tooltip("The end alpha value for the background")]
	public float backgroundAlphaMax = 0.2f;
	[Tooltip("Speed at which the height resize moves (Mathf.SmoothDamp speed)")]
	public float heightSmoothSpeed = 0.065f;
	[HideInInspector]
	public List<SubtitleTextUI> subtitles = new List<SubtitleTextUI>();
	private Image containerImage;
	[Header("Paddings")]
	public float paddingTop = 10;
	public float paddingBottom = 10;
	public float subtitlesSeparation = 5;

	private float currentAlphaValue = 0f;
	private float wantedAlpha = 0f;
	private float alphaTime = 0f;
	bool visible = false;

	void Awake()
	{
		instance = this;
		// The panel starts at zero height and grows as lines arrive.
		container.sizeDelta = new Vector2(container.sizeDelta.x, 0);
		containerImage = container.GetComponent<Image>();
	}

	public static SubtitlesUI Get()
	{
		if (instance)
		{
			return instance;
		}
		Debug.LogError("SubtitleUI not yet initialized");
		return null;
	}

	void Update()
	{
		ProcessAlpha();
		HandleSizeAndPositions();
		ProcessSubtitles();
	}

	void ProcessAlpha()
	{
		//Requirements
		if (wantedAlpha == currentAlphaValue)
		{
			return;
		}
		containerImage.enabled = true;
		Color imageColor = containerImage.color;

		//Increment
		if (currentAlphaValue < wantedAlpha)
		{
			alphaTime += Time.deltaTime;
		}
		else
		{
			alphaTime -= Time.deltaTime;
		}
		//Evaluate
		currentAlphaValue = alphaCurve.Evaluate(alphaTime / showHideDuration);
		currentAlphaValue *= backgroundAlphaMax;

		//Apply
		imageColor.a = currentAlphaValue;
		containerImage.color = imageColor;
		if (currentAlphaValue <= 0)
		{
			containerImage.enabled = false;
		}
		// Lines only run once the background is within 0.01 of full alpha.
		visible = currentAlphaValue >= (backgroundAlphaMax - 0.01f);

		currentAlphaValue = Mathf.Clamp(currentAlphaValue, 0, backgroundAlphaMax);
		alphaTime = Mathf.Clamp(alphaTime, 0, showHideDuration);
	}

	void HandleSizeAndPositions()
	{
		float wantedHeight = paddingTop;

		foreach (SubtitleTextUI sub in subtitles)
		{
			wantedHeight += sub.element.rectTransform.sizeDelta.y;
			wantedHeight += subtitlesSeparation;
		}
		if (wantedHeight > paddingTop)
		{
			wantedHeight -= subtitlesSeparation;
		}
		wantedHeight += paddingBottom;

		if (subtitles.Count <= 0)
		{
			wantedHeight = 0;
		}

		// With no lines the method returns, so the panel keeps its current height instead of
		// shrinking.
		if (wantedHeight <= 0)
		{
			return;
		}
		float currentHeight = container.sizeDelta.y;
		float newHeight = Mathf.SmoothDamp(currentHeight, wantedHeight, ref smoothVelocity, heightSmoothSpeed);
		container.sizeDelta = new Vector2(container.sizeDelta.x, newHeight);

		//Finally, calculate positions
		float realHeight = newHeight;
		// When the panel is shrinking, lines are placed against the target height rather than the
		// current one.
		if (wantedHeight <= currentHeight)
		{
			realHeight = wantedHeight;
		}
		float currentY = realHeight - paddingTop;

		foreach (SubtitleTextUI sub in subtitles)
		{
			sub.SetYPosition(currentY);
			currentY -= sub.element.rectTransform.sizeDelta.y;
			currentY -= subtitlesSeparation;
		}
	}

	void ProcessSubtitles()
	{
		float height = container.sizeDelta.y;
		float currentHeight = paddingTop;

		if (visible)
		{
			foreach (SubtitleTextUI sub in subtitles)
			{
				currentHeight += sub.element.rectTransform.sizeDelta.y;
				// A line only runs once the panel has grown past its bottom edge, so new lines
				// wait while the panel expands.
				if (height > currentHeight)
				{
					sub.Process();
				}
				currentHeight += subtitlesSeparation;
			}
		}
	}

	public SubtitleTextUI AddText(string text, float timer = -1)
	{
		return AddText(defaultSubtitlePrefab, text, timer);
	}

	public SubtitleTextUI AddText(GameObject subtitlePrefab, string text, float timer = -1)
	{
		SubtitleTextUI sub = Instantiate(subtitlePrefab).GetComponent<SubtitleTextUI>();
		sub.Init(container, text, heightSmoothSpeed, timer, OnTextAutoRemove);
		// Setting wantedAlpha here fades the background back in if it was fading out.
		wantedAlpha = backgroundAlphaMax;
		subtitles.Add(sub);
		return sub;
	}

	void OnTextAutoRemove(SubtitleTextUI sub)
	{
		subtitles.Remove(sub);
		if (subtitles.Count == 0)
		{
			wantedAlpha = 0;
		}
	}
}
