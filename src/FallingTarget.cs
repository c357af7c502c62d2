/*
 * Pulses the object's scale, swelling from its starting size up to 1.3 times and back once every
 * scaleSpeed seconds.
 */
using UnityEngine;

public class FallingTarget : MonoBehaviour
{
    protected Vector2 originScale;
    protected float scaleProgress;

    protected float scaleFlux = 0.3f;
    protected float scaleSpeed = 0.5f;

    // Use this for initialization
    protected virtual void Start()
    {
    	originScale = transform.localScale;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    	scaleProgress += 180f / scaleSpeed * Time.deltaTime;
        // Wrapping at 180 keeps the sine between 0 and 1, so the scale never shrinks below
        // originScale.
        scaleProgress %= 180.0f;
        Vector2 newScale = originScale * (1f + scaleFlux * Mathf.Sin(scaleProgress * Mathf.Deg2Rad));
        transform.localScale = newScale;
    }
}
