/*
 * Raises OnTrigger when a collider tagged "Player" enters this trigger; other entries, and all
 * stays and exits, raise nothing.
 */
using UnityEngine;

public class TriggerZone : MonoBehaviour
{
    public delegate void TriggerEvent(TriggerZone triggerZone, Collider2D collision);
    public event TriggerEvent OnTrigger;

    void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        if (OnTrigger != null)
        {
            OnTrigger(this, collision);
        }
    }
}
