/*
 * Makes the object pulse: each time timer drains from 1 to 0 it takes the current scale as the
 * start and blends toward a random uniform scale from 0.6 to 1.3.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    float timer;
    float drainrate;
    Vector3 oldTarget;
    Vector3 newTarget;

    // Start is called before the first frame update
    void Start()
    {
        drainrate = Random.Range(41f, 21f);
        timer = 1;

        oldTarget = transform.localScale;
        float n = Random.Range(0.6f, 1.3f);
        newTarget = new Vector3(n,n,n);
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps pulsing when timeScale is zero; at drainrate 30 a blend lasts about
        // 33 ms.
        timer -= Time.unscaledDeltaTime * drainrate;
        if (timer < 0)
        {
            timer += 1;

            drainrate = Random.Range(21f, 41f);

            oldTarget = transform.localScale;
            float n = Random.Range(0.6f, 1.3f);
            newTarget = new Vector3(n, n, n);
        }

        transform.localScale = Vector3.Slerp(newTarget, oldTarget, timer);
    }
}
