using UnityEngine;

public class Stairs : MonoBehaviour
{
    // climbAngle is used to calculate the climb ratio
    public float climbAngle;
    // private member needed for climb ratio between stairs and player control
    private float climbRatio;

    // Start is called before the first frame update
    void Start()
    {
        // The ratio is rise over run, for example 1 at 45 degrees or about 0.577 at 30 degrees. It
        // grows without bound near 90. It is computed once, so changing climbAngle at runtime has
        // no effect.
        climbRatio = Mathf.Tan(climbAngle * Mathf.Deg2Rad);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        TriggerHandler(collision, CollisionEventType.Enter);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        TriggerHandler(collision, CollisionEventType.Exit);
    }

    void TriggerHandler(Collider2D collision, CollisionEventType eventType)
    {
        // Only an Actor on the collider's own object counts. Colliders that belong to child
        // hitboxes are ignored.
        Actor actor = collision.gameObject.GetComponent<Actor>();
        if (actor == null)
        {
            return;
        }

        switch (eventType)
        {
            case CollisionEventType.Enter:
                actor.EnterStairs(climbRatio);
                break;
            case CollisionEventType.Exit:
                actor.LeaveStairs();
                break;
        }
    }

    //Draws the climb ratio angle arrow for easy interaction
    void OnDrawGizmosSelected()
    {
        // Reads climbAngle directly, so the arrow is correct in edit mode before Start has run.
        Vector3 direction = new Vector3(Mathf.Cos(climbAngle * Mathf.Deg2Rad), Mathf.Sin(climbAngle * Mathf.Deg2Rad), 0);


        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(this.transform.position, 0.1f);

        Gizmos.DrawLine(this.transform.position, this.transform.position + direction);
    }
}
