using System;
using UnityEngine;

/// <summary>
/// One cell of a level: what stands there, at which grid coordinate, and the prefab to place.
/// </summary>
[Serializable]
public class ObstacleParams
{
	public TileEditor.TileType type;
	public Vector2 coord;
	public GameObject prefab;
}
