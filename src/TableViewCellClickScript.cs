using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sends onButtonDown, onButtonUp and onButtonClick, with this cell as argument, to m_msgReceiver.
/// </summary>
public class TableViewCellClickScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
	public GameObject m_msgReceiver;

	public void OnPointerDown(PointerEventData c_data) {
		sendToReceiver("onButtonDown");
	}

	public void OnPointerUp(PointerEventData c_data) {
		sendToReceiver("onButtonUp");
	}

	public void OnPointerClick(PointerEventData c_data) {
		sendToReceiver("onButtonClick");
	}

	void sendToReceiver(string c_msg) {
		if (m_msgReceiver) {
			m_msgReceiver.SendMessage(c_msg, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
