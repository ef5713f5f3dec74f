/*
 * Marks a multiplayer track block and stores its length.
 */
using UnityEngine;

public class MultiplayerBlock : MonoBehaviour {

	public float length;

}
