/*
 * Makes an upward-moving parent body break "box" objects it hits from below. On a trigger or a
 * solid contact with a "box"-tagged object whose BoxScript does not set dontUseHP, it calls the
 * box's onUnattack with 1000 whenever the parent's Rigidbody2D rises faster than 0.1, then sends
 * the parent back down. Both handlers run the same steps.
 */
using UnityEngine;

public class ImpactBrickScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "box")
        {
            BoxScript box = other.gameObject.GetComponent<BoxScript>();
            if (box && !box.dontUseHP)
            {
                // The parent's velocity, not this object's, decides whether the hit counts.
                Rigidbody2D body = this.gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
                if (body.velocity.y > 0.1f)
                {
                    box.onUnattack(this.gameObject, 1000.0f, null, string.Empty);
                    if (this.gameObject.transform.parent)
                    {
                        // Setting y to -0.01 and adding a downward force stops the rise, so one
                        // upward hit triggers one onUnattack.
                        Vector2 v = body.velocity;
                        v.y = -0.01f;
                        body.velocity = v;
                        body.AddForce(new Vector3(0, -100, 0));
                    }
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D obj)
    {
        if (obj.gameObject.tag == "box")
        {
            BoxScript box = obj.gameObject.GetComponent<BoxScript>();
            if (box && !box.dontUseHP)
            {
                Rigidbody2D body = this.gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
                // Same 0.1 upward-speed threshold as the trigger path.
                if (body.velocity.y > 0.1f)
                {
                    box.onUnattack(this.gameObject, 1000.0f, null, string.Empty);
                    if (this.gameObject.transform.parent)
                    {
                        Vector2 v = body.velocity;
                        v.y = -0.01f;
                        body.velocity = v;
                        body.AddForce(new Vector3(0, -100, 0));
                    }
                }
            }
        }
    }
}
