using UnityEngine;

/// <summary>
/// The item's type, the "type" column of the resource table.
/// </summary>
public class ItemCommonScript : MonoBehaviour {
	public string m_type = string.Empty;
}
