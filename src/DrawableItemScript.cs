using UnityEngine;

/// <summary>
/// A placeable resource: its lid in the resource table, its price and its grid cell.
/// </summary>
public class DrawableItemScript : MonoBehaviour {
	public float m_price;
	public string m_lid = string.Empty;
	public string m_sceneMode = string.Empty;
	public int m_atX;
	public int m_atY;
	public ResManagerScript m_resManager;
}
