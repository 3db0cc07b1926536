/*
 * Relays this object's 2D trigger and collision enter/exit events to m_recv. Each handler wraps
 * this GameObject and the physics argument in a small item class. It then broadcasts the item by
 * method name to m_recv and its children, so receivers can tell which relay object was involved.
 */
using UnityEngine;

public class TiggerScriptItem
{
	public GameObject m_obj;
	public Collider2D m_other;
}

public class CollisionScriptItem
{
	public GameObject m_obj;
	public Collision2D m_other;
}

public class CollisionOrTiggerScript : MonoBehaviour {

	/// <summary>
	/// When unset, every event is dropped. Receivers that lack the named method are skipped instead
	/// of raising an error.
	/// </summary>
	public GameObject m_recv;

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (m_recv)
		{
			TiggerScriptItem item = new TiggerScriptItem();
			item.m_obj = gameObject;
			item.m_other = other;
			m_recv.BroadcastMessage("recvTriggerEnter2D"
			, item, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnCollisionEnter2D(Collision2D obj)
	{
		if (m_recv)
		{
			CollisionScriptItem item = new CollisionScriptItem();
			item.m_obj = gameObject;
			item.m_other = obj;
			m_recv.BroadcastMessage("recvCollisionEnter2D"
			, item, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		if (m_recv)
		{
			TiggerScriptItem item = new TiggerScriptItem();
			item.m_obj = gameObject;
			item.m_other = other;
			m_recv.BroadcastMessage("recvTriggerExit2D"
			, item, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnCollisionExit2D(Collision2D obj)
	{
		if (m_recv)
		{
			CollisionScriptItem item = new CollisionScriptItem();
			item.m_obj = gameObject;
			item.m_other = obj;
			m_recv.BroadcastMessage("recvCollisionExit2D"
			, item, SendMessageOptions.DontRequireReceiver);
		}
	}
}
