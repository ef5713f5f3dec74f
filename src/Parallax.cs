/*
 * Shifts this object along x by depth times the camera's x movement since Start: depth 0 stays
 * fixed in the world, and 1 moves with the camera.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Transform cam;
    [Range(0, 1)]
    public float depth;

    Vector3 camStartPos;
    Vector3 startPos;

	void Start()
    {
        startPos = transform.position;
        camStartPos = cam.position;
    }
	
	void Update()
    {
        Vector3 pos = startPos;
        pos.x += depth * (cam.transform.position - camStartPos).x;
        transform.position = pos;
    }
}
