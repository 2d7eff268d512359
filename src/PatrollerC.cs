/*
 * Moves an assigned fish through a loop of patrol points at a fixed speed and steps the fish's
 * tint each frame. On reaching a point it advances to the next, wrapping to the first, and mirrors
 * the sprite by the new point's Flip flag.
 */
using System;
using UnityEngine;

public class PatrollerC : EntityC
{
    [SerializeField] private BallyFishC entity = default;
    [SerializeField] private float trackingSpeed = 5;
    [SerializeField] private float trackingDistance = 0.001f;
    [SerializeField] private PatrolPoint[] targets = default;
    [SerializeField] private int currentTarget = 0;

    [Serializable]
    public class PatrolPoint
    {
        public Transform Target;
        public bool Flip;
    }

    private PatrolPoint stickyTarget
        => targets[currentTarget];

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        entity.Initialize();
    }

    public void Tick()
    {
        PatrolTick();
        entity.Tick();
    }

    private void PatrolTick()
    {
        if (stickyTarget == null)
            return;

        Vector3 currentPosition = entity.transform.position;
        Vector3 targetPosition = stickyTarget.Target.position;

        // This compares a squared planar distance, so the default threshold means about 0.03
        // units; reaching a point costs one frame with no movement.
        if (Vector2.SqrMagnitude(targetPosition - currentPosition) < trackingDistance)
        {
            // With three points, index 2 wraps to 0.
            currentTarget = (currentTarget + 1) % targets.Length;
            entity.FlipX(stickyTarget.Flip);
        }
        else
        {
            entity.transform.position = Vector3.MoveTowards(currentPosition, targetPosition, trackingSpeed * Time.deltaTime);
        }
    }
}
