using UnityEngine;

/// <summary>
/// Base of the scripts that work on one level's data.
/// </summary>
public class Controller : MonoBehaviour
{
	public LevelData levelData;
}
