using UnityEngine;

public class TimeInhibitor : MonoBehaviour
{
    public bool inhibit;
    public float inhibitedScale = 0.1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.I))
        {
            inhibit = !inhibit;
            if (inhibit)
            {
                Time.timeScale = inhibitedScale;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
	}
}
