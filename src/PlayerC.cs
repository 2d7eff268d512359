/*
 * The swimmer the player steers. Input sets its horizontal velocity while physics handles vertical
 * motion, and each frame it is tinted by depth while its animation and audio are scaled by
 * horizontal speed. Its animator starts paused.
 */
using UnityEngine;

public class PlayerC : EntityC
{
    [SerializeField] private float speed = 1;
    [SerializeField] private float audioPitchMultiplier = 1;
    [SerializeField] private float audioVolumeMultiplier = 1;

    private Rigidbody2D body;
    private Vector2 target;
    private SpriteRenderer visuals;
    private Animator animator;
    private AudioSource audioSource;

    public bool IsLanded { get; private set; }

    protected override void OnPostInitialize()
    {
        visuals = GetComponent<SpriteRenderer>();
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        animator.speed = 0;
        target = Vector2.zero;

        audioSource = GetComponent<AudioSource>();
    }

    public void TryMoveHorizontal(float amount)
    {
        Vector2 nextVelocity = new Vector2(amount * speed, body.velocity.y);
        body.velocity = nextVelocity;
        // The sprite faces right only for positive velocity; zero velocity faces left.
        visuals.flipX = nextVelocity.x > 0;
    }

    public void Tick()
    {
        DepthColorTick();
        AnimationSpeedTick();
    }

    private void DepthColorTick()
    {
        Color color = visuals.color;
        Color.RGBToHSV(color, out var h, out var s, out var v);
        v = (Transform.position.y + 30) / 100f;
        visuals.color = Color.HSVToRGB(h, s, v);
    }

    private void AnimationSpeedTick()
    {
        // For an x velocity of -1.5 this gives 3, so the animator runs at 6 and the pitch is 3
        // times the multiplier.
        float horizontalSpeed = 2 * Mathf.Abs(body.velocity.x);

        // Animator
        animator.speed = 2 * horizontalSpeed;

        // Audio
        audioSource.pitch = horizontalSpeed * audioPitchMultiplier;
        audioSource.volume = horizontalSpeed * audioVolumeMultiplier;
    }
}
