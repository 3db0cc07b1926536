/*
 * Turns a box into a click-triggered object that hides for a while and then comes back. clickThis
 * tilts the image and starts a 300-tick countdown, which FixedUpdate runs down. The box hides 30
 * ticks after the click and shows again when the count reaches zero.
 */
using UnityEngine;

public class ClickBoxScript : MonoBehaviour {
	public GameObject m_image;
	public GameObject m_effectWhenShow;
	public AudioSource m_sound;
	/// <summary>
	/// -1 means idle. Any value of zero or more is a running countdown, and clicks are ignored
	/// until it drops back to -1, which happens one tick after showThis.
	/// </summary>
	int m_timer = -1;
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		if (m_timer<0) return;
		m_timer--;
		if (m_timer == 270)
		{
			hideThis();
		}
		if (m_timer == 0)
		{
			showThis();
		}
	}

	public void clickThis()
	{
		if (m_timer >=0) return;
		m_timer = 300;
		m_image.transform.eulerAngles = new Vector3(0,0,10);
	}

	public void hideThis()
	{
		gameObject.GetComponent<BoxScript>().onDestroyThis(m_image.GetComponent<SpriteRenderer>());
		m_image.GetComponent<SpriteRenderer>().enabled = false;
		gameObject.layer = LayerMask.NameToLayer("dust");
		if (m_sound)
		{
			m_sound.Play();
		}
	}

	public void showThis()
	{
		m_image.GetComponent<SpriteRenderer>().enabled = true;
		gameObject.layer = LayerMask.NameToLayer("box");
		m_image.transform.eulerAngles = new Vector3(0,0,0);
		if (m_effectWhenShow)
		{
			GameObject.Instantiate(m_effectWhenShow
			, new Vector3(transform.position.x, transform.position.y, -8) , 
			new Quaternion());
		}
	}
}
