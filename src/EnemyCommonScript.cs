using UnityEngine;

/// <summary>
/// An enemy: its attack frame hits its target, the player.
/// </summary>
public class EnemyCommonScript : MonoBehaviour {
	public float m_hp = 30;
	public float m_atk = 5;
	public GameObject m_target;
	public Animator m_ani;

	/// <summary>
	/// The player loses m_atk less its defence share, unless it can't be hit just now.
	/// </summary>
	public void onAttack () {
		if (m_target == null) {
			m_target = GameObject.Find("Player");
		}
		PlayerScript player = m_target ? m_target.GetComponent<PlayerScript>() : null;
		if (player == null || player.cantRecvATK) return;
		player.m_hp = Mathf.Max(0, player.m_hp - m_atk * (1 - player.m_def));
		player.updateInfo();
	}

	public void onAttackEnd () {
		if (m_ani == null) {
			m_ani = GetComponent<Animator>();
		}
		if (m_ani) {
			m_ani.SetInteger("status", 0);
		}
	}
}
