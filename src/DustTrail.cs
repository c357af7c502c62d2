/*
 * Short-lived dust sprite that drifts against its facing direction, fades and grows each frame,
 * and destroys itself after 0.15 seconds of unpaused time.
 */
using UnityEngine;

public class DustTrail : MonoBehaviour
{
    SpriteRenderer spriteRendererInternal;
    int direction = 1;

    float lifetime = 0.15f;

    public float scaleFactor = 1.05f;
    float colorFadeFactor = 7;

    float moveSpeed = 0.2f;

    public int Direction
    {
        set 
        { 
            direction = value;
            if (SpriteRenderer != null)
            {
                SpriteRenderer.flipX = (value == -1);
            }
        }
    }

    private SpriteRenderer SpriteRenderer
    {
        get {
            if (spriteRendererInternal == null)
            {
                spriteRendererInternal = gameObject.GetComponent<SpriteRenderer>();
            }

            return spriteRendererInternal;
        }
    }

    private void Update()
    {
        // With time frozen the trail neither ages, moves nor fades, so it waits out a pause.
        if (Time.deltaTime <= 0) return;

        lifetime -= Time.deltaTime;

        if (lifetime <= 0) Destroy(gameObject);

        transform.position += new Vector3(moveSpeed * direction * -1 * Time.deltaTime, 0, 0);

        SpriteRenderer.flipX = (direction == -1);

        Color spriteColor = SpriteRenderer.color;
        spriteColor.a -= colorFadeFactor * Time.deltaTime;

        SpriteRenderer.color = spriteColor;

        // Growth is per frame, not per second: at 60 fps over 0.15 s (9 frames) the scale ends
        // near 1.05^9 ≈ 1.55.
        transform.localScale *= scaleFactor;
    }
}
