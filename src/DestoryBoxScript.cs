using UnityEngine;

public class DestoryBoxScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged "box" react, and each must carry a BoxScript component.
        if (other.gameObject.tag == "box")
        {
            BoxScript boxScript = other.gameObject.GetComponent<BoxScript>();
            boxScript.onUnattack(gameObject, 10000, null, string.Empty);
        }
    }
}
