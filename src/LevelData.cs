using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: its zone, star time and reward, the art it is built from, the seed of its random
/// layout, and its obstacle cells.
/// </summary>
public class LevelData : ScriptableObject
{
	/// <summary>
	/// One tiled scenery layer. height is from the ground up, or from the top of the view down
	/// when upToDown; gaps are in sprite widths.
	/// </summary>
	[Serializable]
	public class ParalaxObject
	{
		public Sprite sprite;
		public float height;
		public bool upToDown;
		public bool adjustHeight;
		public float minGap;
		public float maxGap;
		public bool autoDepth;
		public float depth;
		public int sortingOrder;
	}

	public int zone;
	public int starTime;
	public int reward;
	public int seed;
	public Vector2 fieldSize;

	public bool clouds;
	public Sprite background;
	public Sprite ground;
	public List<Sprite> trash = new List<Sprite>();
	public List<Sprite> grass = new List<Sprite>();
	public List<ParalaxObject> parallaxObjects = new List<ParalaxObject>();

	public List<ObstacleParams> cells = new List<ObstacleParams>();

	public void InsertParalaxObject(int ind)
	{
		parallaxObjects.Insert(ind, new ParalaxObject());
	}

	public void RemoveParalaxObject(int ind)
	{
		parallaxObjects.RemoveAt(ind);
	}
}
