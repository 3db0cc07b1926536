/*
 * Relays attack-start and attack-end animation events to the EnemyCommonScript and PlayerScript on
 * m_obj, calling each one that is present.
 */
using UnityEngine;

public class aniLinkScript : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned, because both handlers call GetComponent on it.
	/// </summary>
	public GameObject m_obj;

	public void onAttack () 
	{
		EnemyCommonScript enemy = m_obj.GetComponent<EnemyCommonScript>();
		if (enemy)
		{
			enemy.onAttack();
		}
		
		PlayerScript player = m_obj.GetComponent<PlayerScript>();
		if (player)
		{
			player.onAttack();
		}
	}
	
	public void onAttackEnd()
	{
		EnemyCommonScript enemy = m_obj.GetComponent<EnemyCommonScript>();
		if (enemy)
		{
			enemy.onAttackEnd();
		}
		
		PlayerScript player = m_obj.GetComponent<PlayerScript>();
		if (player)
		{
			player.onAttackEnd();
		}
	}
}
