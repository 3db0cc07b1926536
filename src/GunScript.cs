using UnityEngine;

/// <summary>
/// A gun's kind (0 standard .. 8 ring, the "gunType" column of the resource table) and level.
/// </summary>
public class GunScript : MonoBehaviour {
	public int m_type;
	public int m_level = 1;
	public float m_bounce;
	public bool m_followTarget;
}
