using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Also runs in the editor, so result updates without play mode.
/// </summary>
[ExecuteInEditMode]
public class ColorMixer : MonoBehaviour
{
    public List<Color> colors;
    public Color result;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A component-wise product of all colours. An empty list gives white.
        result = Color.white;
        for (int i = 0; i < colors.Count; i++)
        {
            result *= colors[i];
        }
    }
}
