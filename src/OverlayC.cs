/*
 * Fades a CanvasGroup's alpha between opaque and clear over blinkDuration seconds. It runs either
 * a one-way fade or a blink that goes opaque, runs a callback, clears, then runs a second
 * callback. The running coroutine is kept in blinkTask so a new blink can stop it first.
 */
using System;
using System.Collections;
using UnityEngine;

public class OverlayC : EntityC
{
    [SerializeField] private float blinkDuration = 0.5f;

    private CanvasGroup overlay = default;
    private IEnumerator blinkTask = default;
    private const float fullAlpha = 1f;
    private const float noneAlpha = 0f;

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        overlay = GetComponent<CanvasGroup>();
    }

    public void StartFadeOut()
    {
        blinkTask = FadeTask(fullAlpha, noneAlpha);
        StartCoroutine(blinkTask);
    }

    public void StartFadeIn()
    {
        blinkTask = FadeTask(noneAlpha, fullAlpha);
        StartCoroutine(blinkTask);
    }

    public void StartBlink(Action middleAction, Action postAction)
    {
        if (blinkTask != null)
        {
            StopCoroutine(blinkTask);
        }

        blinkTask = BlinkTask(middleAction, postAction);
        StartCoroutine(blinkTask);
    }

    private IEnumerator BlinkTask(Action middleAction, Action postAction)
    {
        yield return FadeTask(noneAlpha, fullAlpha);
        middleAction?.Invoke();

        yield return FadeTask(fullAlpha, noneAlpha);
        postAction?.Invoke();
    }

    private IEnumerator FadeTask(float from, float to)
    {
        float duration = 0;
        // Elapsed time is added before lerping: with blinkDuration 0.5 and 0.1-second frames,
        // alpha runs 0.2, 0.4 and so on, then is set exactly to the target after the loop.
        while (duration < blinkDuration)
        {
            duration += Time.deltaTime;
            overlay.alpha = Mathf.Lerp(from, to, duration / blinkDuration);
            yield return null;
        }
        overlay.alpha = to;
    }
}
