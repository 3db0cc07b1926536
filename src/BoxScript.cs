using UnityEngine;

/// <summary>
/// A breakable box. A dontUseHP box breaks on any hit; another loses the damage from m_hp and
/// breaks at 0. Breaking drops the reward of its GetRewardScript, if any, and destroys the box.
/// </summary>
public class BoxScript : MonoBehaviour {
	public bool dontUseHP;
	public float m_hp = 1000.0f;
	bool m_broken;

	public void onUnattack(GameObject c_attacker, float c_damage, object c_x, string c_type) {
		// Hits on a box already broken this frame drop nothing more.
		if (m_broken) return;
		if (!dontUseHP) {
			m_hp -= c_damage;
			if (m_hp > 0) return;
		}
		m_broken = true;
		onDestroyThis(gameObject.GetComponentInChildren<SpriteRenderer>());
		Destroy(gameObject);
	}

	public void onDestroyThis(SpriteRenderer c_sprite) {
		GetRewardScript reward = GetComponent<GetRewardScript>();
		if (reward) {
			reward.GetReward();
		}
	}
}
