using UnityEngine;

/// <summary>
/// Points at a linked object, usually a child that carries the visible part.
/// </summary>
public class ObjLinkScript : MonoBehaviour {
	public GameObject m_obj;
}
