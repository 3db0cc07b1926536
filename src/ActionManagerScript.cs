using UnityEngine;

/// <summary>
/// Only carries a command and text pair; Start and Update do nothing.
/// </summary>
public class ActionManagerScript : MonoBehaviour {

	public string m_command;

	public string m_str;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
