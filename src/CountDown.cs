/*
 * Shows a countdown label: Start shows cnt, and each Next call lowers it, showing the number while
 * positive and text at zero. The call after that fires onStart and hides the animator's object, so
 * cnt 3 shows 3, 2, 1, text, then starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CountDown : MonoBehaviour
{
    public Animator anim;
    public int cnt = 3;
    public string text;
    public Text lblCountDown;

    public UnityEvent onStart;

    // Start is called before the first frame update
    void Start()
    {
        lblCountDown.text = string.Empty + cnt;
    }

    public void Next()
    {
        cnt--;
        if (cnt > 0)
        {
            lblCountDown.text = string.Empty + cnt;
        }
        else if (cnt == 0)
        {
            lblCountDown.text = text;
        }
        else
        {
            if (onStart != null)
            {
                onStart.Invoke();
            }
            anim.gameObject.SetActive(false);
        }
    }
}
