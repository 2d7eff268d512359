/*
 * Tints a fish sprite by its depth and lets its patroller mirror it; Initialize must run before
 * Tick or FlipX.
 */
using UnityEngine;

public class BallyFishC : EntityC
{
    private SpriteRenderer visuals;

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        visuals = GetComponent<SpriteRenderer>();
    }

    public void FlipX(bool value)
    {
        visuals.flipX = value;
    }

    public void Tick()
    {
        Color color = visuals.color;
        Color.RGBToHSV(color, out var h, out var s, out var v);
        // Only brightness changes: y = 20 gives v = 0.5.
        v = (Transform.position.y + 30) / 100f;
        visuals.color = Color.HSVToRGB(h, s, v);
    }
}
