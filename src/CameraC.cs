/*
 * Moves the camera each frame toward a followed transform at a capped speed, keeping its initial
 * depth and clamping it to a rectangle. When the follow would push it below the lower bound, it
 * raises OnCameraHitBottom, which the game uses to release player input.
 */
using System;
using UnityEngine;

public class CameraC : EntityC
{
    [SerializeField] private float trackingSpeed = 5;
    [SerializeField] private float trackingDistance = 0.001f;
    [SerializeField] private Vector2 maximums = default;
    [SerializeField] private Vector2 minumums = default;
    [SerializeField] private bool startInDebugMode = default;

    private Transform stickyTarget;
    public Action OnCameraHitBottom;

    private float zDistance;


    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        zDistance = Transform.position.z;
    }

    public void SetStickyTarget(Transform target)
    {
        stickyTarget = target;
    }

    public void Tick()
    {
        if (startInDebugMode)
            return;

        if (stickyTarget == null)
            return;

        Vector3 currentPosition = Transform.position;
        Vector3 targetPosition = stickyTarget.position;
        targetPosition.z = zDistance;

        // The compared value is a squared 2D distance, so the default 0.001 stops movement within
        // about 0.03 units.
        if (Vector2.SqrMagnitude(targetPosition - currentPosition) < trackingDistance)
            return;

        var nextPosition = Vector3.MoveTowards(currentPosition, targetPosition, trackingSpeed * Time.deltaTime);
        nextPosition.x = Mathf.Clamp(nextPosition.x, minumums.x, maximums.x);

        var originalY = nextPosition.y;

        nextPosition.y = Mathf.Clamp(nextPosition.y, minumums.y, maximums.y);

        Transform.position = nextPosition;

        // This tests the unclamped y, so it fires on every frame the pull goes below the floor,
        // not just once.
        if (originalY < minumums.y)
            OnCameraHitBottom?.Invoke();

    }
}
