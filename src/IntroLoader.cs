/*
 * Fades a logo image in over fadeInDuration seconds, holds it for delayTime, then fades it out.
 * Once opacity falls to fadeOutLimit, it asks the SceneTransitioner to load the "Main Menu" scene.
 * The single opacity value is written to the image's alpha every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroLoader : MonoBehaviour
{

    public Image logoImage;

    private float opacity = 0f;
    private bool hasFadedIn = false;

    private float fadeInDuration = 1f;
    private float delayTime = 1.5f;
    private float fadeOutDuration = 1f;
    private float fadeOutLimit = 0.4f;

    void Start()
    {
        Color logoColor = this.logoImage.color;
        logoColor.a = opacity;
        this.logoImage.color = logoColor;
    }

    void Update()
    {
        if (!hasFadedIn)
        {
            // Opacity rises by 1/fadeInDuration per second, so with 1 second the logo reaches full
            // opacity after about one second of frames.
            opacity += 1/fadeInDuration * Time.deltaTime;
            if (opacity >= 1)
            {
                hasFadedIn = true;
            }
        }
        else
        {
            if (delayTime > 0)
            {
                delayTime -= Time.deltaTime;
            }
            else
            {
                opacity -= 1/fadeOutDuration * Time.deltaTime;
                // The IsTransitioning check keeps the load from being requested again on later
                // frames, because opacity keeps falling past the limit.
                if (opacity <= fadeOutLimit && !SceneTransitioner.IsTransitioning())
                {
                    SceneTransitioner.Instance.LoadScene("Main Menu", 0.6f);
                }
            }
        }

        Color logoColor = this.logoImage.color;
        logoColor.a = opacity;
        this.logoImage.color = logoColor;
    }
}
