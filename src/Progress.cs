/*
 * Moves a UI slider across its parent in step with how much of the worm's starting x distance to
 * the finish has been covered. Init must run first, which Start does unless autoinit is off.
 */
using UnityEngine;

public class Progress : MonoBehaviour
{
    public Transform worm;
    public Transform finish;
    public RectTransform slider;

    RectTransform sliderParent;
    float maxPos;
    float dist;

    public float progress;
    bool inited;

    public bool autoinit = true;

    private void Start()
    {
        if (autoinit)
        {
            Init();
        }
    }

    public void Init()
    {
        sliderParent = slider.parent as RectTransform;
        maxPos = sliderParent.rect.width - slider.rect.width;
        dist = (finish.position - worm.position).x;
        inited = true;
    }
	
	void Update()
    {
        if (!inited)
        {
            return;
        }
        // A start distance of 100 with 25 left gives k = 0.75. progress holds the slider offset,
        // not the fraction.
        float k = Mathf.Clamp(1 - (finish.position - worm.position).x / dist, 0, 1);

        progress = k * maxPos;
        slider.anchoredPosition = new Vector2(k * maxPos, 0);
    }
}
