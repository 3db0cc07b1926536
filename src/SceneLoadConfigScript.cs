using UnityEngine;

/// <summary>
/// On "SceneInfo": tells the next scene what to do (m_command: gameMode, editMode, searchMode,
/// rewardMode) and which map to load.
/// </summary>
public class SceneLoadConfigScript : MonoBehaviour {
	public string m_command = string.Empty;
	public string m_mapName = string.Empty;
}
