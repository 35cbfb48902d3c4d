/*
 * Blinks the UIWidget on the same GameObject by flipping its alpha to one minus its current value
 * every blinkDuration seconds of real time, unaffected by timeScale.
 */
using UnityEngine;

public class BlinkWidget : MonoBehaviour
{
    UIWidget target;
    public float blinkDuration = 0.6f;
    float blinkTimer = -1;

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            if (blinkTimer - Time.realtimeSinceStartup < 0)
            {
                target.alpha = 1 - target.alpha;
                blinkTimer = Time.realtimeSinceStartup + blinkDuration;
            }
        }
        else
        {
            target = this.gameObject.GetComponent<UIWidget>();
        }
    }
}
