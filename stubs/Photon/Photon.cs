// Stand-in for Photon (PUN), the network layer: the PunRPC attribute, PhotonPlayer and PhotonView.
// Offline with no peers: an RPC is only logged and recorded in m_sent / m_sentArgs.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute { }

public class PhotonPlayer { }

public class PhotonView : MonoBehaviour
{
	public List<string> m_sent = new List<string>();
	public List<object[]> m_sentArgs = new List<object[]>();

	public void RPC(string methodName, PhotonPlayer target, params object[] parameters)
	{
		m_sent.Add(methodName);
		m_sentArgs.Add(parameters);
		Debug.Log("PhotonView.RPC " + methodName + " (" + (parameters == null ? 0 : parameters.Length) + " args): offline, no peers");
	}
}
