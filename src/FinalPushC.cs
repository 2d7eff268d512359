/*
 * Plays a fixed sprite sequence for the ending. Each step swaps the sprite, may spawn a child that
 * is destroyed after 15 seconds, and waits its duration before the next step; after the last step
 * the callback runs. The object is activated here, and CameraOffset gives the camera a point to
 * follow in the meantime.
 */
using System;
using System.Collections;
using UnityEngine;

public class FinalPushC : EntityC
{
    [SerializeField] private AnimationStep[] animationSteps = default;
    [SerializeField] private Transform cameraOffset = default;
    private SpriteRenderer visuals;

    public Transform CameraOffset => cameraOffset;

    [Serializable]
    public class AnimationStep
    {
        public Sprite Sprite;
        public float Duration;
        public GameObject Spawnable;
    }

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        visuals = GetComponent<SpriteRenderer>();
    }

    public void StartAnimation(Action callback)
    {
        gameObject.SetActive(true);
        StartCoroutine(AnimationTask(callback));
    }

    private IEnumerator AnimationTask(Action callback)
    {
        for (int i = 0; i < animationSteps.Length; i++)
        {
            var step = animationSteps[i];

            visuals.sprite = step.Sprite;

            if (step.Spawnable != null)
            {
                // The child is parented to this object, so Initialize must already have set
                // Transform.
                var spawned = Instantiate(step.Spawnable, Transform);
                Destroy(spawned, 15);
            }

            yield return new WaitForSeconds(step.Duration);
        }

        callback?.Invoke();
    }
}
