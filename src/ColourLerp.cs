/*
 * Cycles the Light on this object through colours 0, 1, 2 and back to 0, blending for one second
 * per step, so it needs a Light and at least three colours.
 */
using UnityEngine;

public class ColourLerp : MonoBehaviour
{
    public Color[] colours;
    float timer;
    Light l;
    // Start is called before the first frame update
    void Start()
    {
        l = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 3)
        {
            // Subtracting rather than zeroing keeps the overshoot, so 3.02 wraps to 0.02.
            timer = timer - 3;
        }
        Color c = Color.white;
        if (timer <= 1)
        {
            c = Color.Lerp(colours[0], colours[1], timer);
        }
        else if (timer <= 2)
        {
            c = Color.Lerp(colours[1], colours[2], timer - 1);
        }
        else if (timer <= 3)
        {
            c = Color.Lerp(colours[2], colours[0], timer - 2);
        }

        l.color = c;
    }
}
