using UnityEngine;

/// <summary>
/// Dust that bounces between the nearest non-trigger ground to its left and right, using borders
/// that are fixed once in Start.
/// </summary>
public class jumpDust : MonoBehaviour {
    public float m_leftBorder;
    public float m_rightBorder;

    void Start() {
        // Casts 10000 units left on the "ground" layer only. With no hit, or a trigger hit, the
        // border falls back to -10000.
        var hit = Physics2D.Linecast(
            new Vector2(transform.position.x,transform.position.y),
            new Vector2(transform.position.x - 10000,transform.position.y),
            1 << LayerMask.NameToLayer("ground"));

        if (hit && !hit.collider.isTrigger) {
            m_leftBorder = hit.point.x;
        } else {
            m_leftBorder = -10000;
        }

        hit = Physics2D.Linecast(
            new Vector2(transform.position.x, transform.position.y),
            new Vector2(transform.position.x + 10000, transform.position.y),
            1 << LayerMask.NameToLayer("ground"));

        if (hit && !hit.collider.isTrigger) {
            m_rightBorder = hit.point.x;
        } else {
            m_rightBorder = 10000;
        }
    }

    void FixedUpdate() {
        // Past the left border the dust moves right, past the right border it moves left, so a
        // step spent outside a border keeps it heading back inside.
        if (transform.position.x <= m_leftBorder || 
            transform.position.x > m_rightBorder) {
            var rigidBody = gameObject.GetComponent<Rigidbody2D>();
            var vel = rigidBody.velocity;
            vel.x = transform.position.x <= m_leftBorder ? Mathf.Abs(vel.x) : -Mathf.Abs(vel.x); // VELOCITY REVERSE
            rigidBody.velocity = vel;
        }
    }
}
