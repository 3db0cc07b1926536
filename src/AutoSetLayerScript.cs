using UnityEngine;

/// <summary>
/// Sets the object's layer after a number of fixed steps, then removes itself.
/// </summary>
public class AutoSetLayerScript : MonoBehaviour {
	int m_steps = -1;
	string m_layer = string.Empty;

	public void setTimer(int c_steps, string c_layer) {
		m_steps = c_steps;
		m_layer = c_layer;
	}

	void FixedUpdate () {
		if (m_steps < 0) return;
		m_steps--;
		if (m_steps > 0) return;
		m_steps = -1;
		// An unknown layer name (-1) leaves the layer as it is.
		int layer = LayerMask.NameToLayer(m_layer);
		if (layer >= 0) {
			gameObject.layer = layer;
		}
		Destroy(this);
	}
}
