/*
 * Defines the obstacle base class and the named, typed parameters that an editor component pushes
 * into obstacle prefabs. Subclasses override the timing and zone queries and react to Activate
 * through readyToGo, which they poll.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour {
	public float preDelay;
	protected Transform target;
	protected bool readyToGo;
	protected bool activated;
	[SerializeField]
	protected float dangerZone;
	public bool canStayUnbended;
	/// <summary>
	/// A negative value makes subclasses that check it activate without waiting for distance.
	/// </summary>
	public float activationDistance = -1;

	#region IActivatable implementation

	/// <summary>
	/// The base result of -1 means the obstacle offers no timing.
	/// </summary>
	public virtual float TimeToActivate(Vector2? myPos = null)
	{
		return -1f;
	}

	public virtual float TimeToDeactivate(Vector2? myPos = null)
	{
		return -1f;
	}

	#endregion

	public virtual Vector2 GetDangerZone(Vector2? myPos = null)
	{
		// The zone is dangerZone wide, centred on the obstacle. An obstacle at x 10 with
		// dangerZone 4 gives (8,12).
		return new Vector2(transform.position.x - dangerZone / 2, transform.position.x + dangerZone / 2);
	}

	public virtual void Activate()
	{
		readyToGo = true;
	}

	public virtual void ApplyParameter(Parameter parameter)
	{
	}
}

[System.Serializable]
public class Parameter
{
	public enum Type
	{
		None,
		Float,
		Int,
		Bool
	}

	public string name;
	public Type type;
	[HideInInspector]
	[SerializeField]
	private float floatValue;
	[HideInInspector]
	[SerializeField]
	private int intValue;
	[HideInInspector]
	[SerializeField]
	private bool boolValue;
	[HideInInspector]
	[SerializeField]
	private string stringValue = "null";
	/// <summary>
	/// Returns the field that matches type, and stringValue for None. The setter ignores None, so
	/// stringValue never changes through it.
	/// </summary>
	public object value
	{
		get
		{
			if (type == Type.Float)
				return floatValue;
			else if (type == Type.Int)
				return intValue;
			else if (type == Type.Bool)
				return boolValue;
			return stringValue;
		}
		set
		{
			// The value must already be of the matching CLR type, or the unboxing cast throws.
			if (type == Type.Float)
				floatValue = (float)value;
			else if (type == Type.Int)
				intValue = (int)value;
			else if (type == Type.Bool)
				boolValue = (bool)value;
		}
	}
}

[System.Serializable]
public class ParametersList
{
	public List<Parameter> list = new List<Parameter> ();
}

public class ObstacleEditor : MonoBehaviour
{
	public string Name;
	public List<Parameter> parameters;
	[HideInInspector]
	public bool folded;
	[HideInInspector]
	public int numPrefabs;
	[HideInInspector]
	public List<Obstacle> prefabs;
	[HideInInspector]
	public List<ParametersList> prefabsParameters;

	public virtual int GetParametersCount()
	{
		return parameters.Count;
	}

	public virtual string GetParameterName(int i)
	{
		if (i >= 0 && i < parameters.Count)
			return parameters[i].name;
		return "Name";
	}

	public virtual Parameter.Type GetParameterType(int i)
	{
		if (i >= 0 && i < parameters.Count)
			return parameters[i].type;
		return Parameter.Type.None;
	}

	public virtual object GetParameterValue(int i)
	{
		if (i >= 0 && i < parameters.Count)
			return parameters[i].value;
		return null;
	}

	public virtual void SetParameterValue(int i, object v)
	{
		if (i >= 0 && i < parameters.Count)
			parameters[i].value = v;
	}

	public void Apply()
	{
		for (int i = 0; i < prefabs.Count; i++)
		{
			// prefabsParameters is indexed in step with prefabs, and each list is applied in order
			// to its prefab.
			for (int j = 0; j < prefabsParameters[i].list.Count; j++)
			{
				prefabs[i].ApplyParameter(prefabsParameters[i].list[j]);
			}
		}
	}

}
