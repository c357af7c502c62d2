/*
 * Arms for activeDuration seconds whenever any collider enters this trigger, restarting the
 * countdown on each entry. While armed, it damages the Actor of each overlapping collider on every
 * stay callback.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public Attack attack;
    private float activeProgress = 0;

    private float activeDuration = 1f;

    bool Active
    {
        get { return activeProgress > 0; }
    }

    // Update is called once per frame
    void Update()
    {
        //Advance Active Timer
        if (activeProgress > 0)
        {
            activeProgress -= Time.deltaTime;
            if (activeProgress <= 0)
            {
                Debug.Log("Trap Sleeping");
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("Trap Triggered");

        //Reset Active Timer
        activeProgress = activeDuration;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // No hit list is kept, so TakeDamage runs on each stay callback while the trap is armed;
        // only an Actor on the collider's own GameObject is found.
        if (Active)
        {
            Debug.Log("Trap Damaging!");

            Actor actor = collision.gameObject.GetComponent<Actor>();
            if (actor != null)
            {
                actor.TakeDamage(attack, this.transform);
            }
        }
    }
}
