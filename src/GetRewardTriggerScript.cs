/*
 * Forwards 2D trigger entries on this collider to the parent PlayerScript's CustOnTriggerEnter2D,
 * looking it up again if Start found none.
 */
using UnityEngine;

public class GetRewardTriggerScript : MonoBehaviour {
	private PlayerScript m_playerScript = null;
	
	// Use this for initialization
	void Start () {
		m_playerScript	=	this.gameObject.GetComponentInParent<PlayerScript> ();

	}
	

	void OnTriggerEnter2D(Collider2D other) {
		if (m_playerScript == null) {
			m_playerScript	=	this.gameObject.GetComponentInParent<PlayerScript> ();
		}

		m_playerScript.CustOnTriggerEnter2D(other);
	}

	
}
