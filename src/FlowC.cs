/*
 * A current zone: any rigidbody inside its trigger is pushed upward, and a Player-tagged entrant
 * also plays its sound at a random pitch. Its child sprites are tinted once, at initialization, by
 * the zone's own height.
 */
using System;
using UnityEngine;

public class FlowC : EntityC
{
    [SerializeField] private float flowForce = 10;

    [SerializeField] private SpriteRenderer[] visuals = default;
    private AudioSource audioSource = default;

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        // This replaces any list set in the Inspector with every child renderer.
        visuals = GetComponentsInChildren<SpriteRenderer>();
        Array.ForEach(visuals, ChangeColor);

        audioSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
            return;

        audioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        audioSource.Play();
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        collider.attachedRigidbody.AddForce(Vector2.up * flowForce * Time.deltaTime);
    }

    private void ChangeColor(SpriteRenderer visual)
    {
        Color color = visual.color;
        Color.RGBToHSV(color, out var h, out var s, out var v);
        v = (Transform.position.y + 30) / 100f;
        visual.color = Color.HSVToRGB(h, s, v);
    }
}
