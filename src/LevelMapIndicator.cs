/*
 * Hovering marker for a level map location: a bubble bobs on a sine wave, its shadow shrinks as it
 * rises, and the bubble sprite shows the level type. Start records the rest position and shadow
 * scale, and Update offsets both from them. IndicateLevel or ResetHoverEffect snap both back to
 * rest.
 */
using UnityEngine;

public class LevelMapIndicator : MonoBehaviour
{
    [Header("Visuals")]
    public Sprite areaSprite;
    public Sprite bossSprite;
    public Sprite shopSprite;

    [Header("Sub Parts")]
    public GameObject indicatorBubble;
    public GameObject indicatorShadow;

    [Header("Animation")]
    public float hoverAnimationSpeed = 180;
    public float hoverOffsetAmount = 0.5f;
    public float shadowScaleAmount = 0.025f;

    private float animationProgress;
    private Vector2 bubblePosition;
    private Vector3 shadowScale;

    private SpriteRenderer bubbleSpriteRenderer;

    private void Start()
    {
        // IndicateLevel needs this renderer, so it must not run before Start.
        bubbleSpriteRenderer = indicatorBubble.GetComponent<SpriteRenderer>();
        bubblePosition = indicatorBubble.transform.localPosition;
        shadowScale = indicatorShadow.transform.localScale;
    }

    private void Update()
    {
        animationProgress += hoverAnimationSpeed * Time.deltaTime;
        // Kept within 0-360; sine repeats every 360 degrees, so the motion is unchanged.
        animationProgress %= 360;
        float amplitude = Mathf.Sin(animationProgress * Mathf.Deg2Rad);

        indicatorBubble.transform.localPosition = bubblePosition + new Vector2(0, amplitude * hoverOffsetAmount);

        float shadowScaleFactor = (amplitude * shadowScaleAmount);
        // At the top of the bob (amplitude 1) the shadow shrinks by 0.025 on x and y; at the
        // bottom it grows by the same amount.
        indicatorShadow.transform.localScale = shadowScale - new Vector3(shadowScaleFactor, shadowScaleFactor, 0);
    }

    public void ResetHoverEffect()
    {
        animationProgress = 0;
        indicatorBubble.transform.localPosition = bubblePosition;
        indicatorShadow.transform.localScale = shadowScale;
    }

    public void IndicateLevel(GameLevelType type)
    {
        animationProgress = 0;
        indicatorBubble.transform.localPosition = bubblePosition;
        indicatorShadow.transform.localScale = shadowScale;

        // Set sprite
        switch (type)
        {
            case GameLevelType.Area:
                bubbleSpriteRenderer.sprite = areaSprite;
                break;
            case GameLevelType.Boss:
                bubbleSpriteRenderer.sprite = bossSprite;
                break;
            case GameLevelType.Shop:
                bubbleSpriteRenderer.sprite = shopSprite;
                break;
        }
    }
}
