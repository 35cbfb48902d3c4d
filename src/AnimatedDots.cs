/*
 * Cycles the UILabel on the same GameObject through zero to three ". " groups, one step every half
 * second of scaled game time.
 */
using UnityEngine;

public class AnimatedDots : MonoBehaviour
{
    int dotsCount;
    float timer;
    float dotDuration = 0.5f;

    // Use this for initialization
    void Start()
    {
        this.GetComponent<UILabel>().text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= dotDuration)
        {
            timer = 0;
            dotsCount++;
            // Wraps 3 back to 0, so the text runs empty, one, two, three groups.
            dotsCount = dotsCount % 4;
            string text = string.Empty;
            for (int count = 1; count <= dotsCount; count++)
            {
                text += ". ";
            }

            this.GetComponent<UILabel>().text = text;
        }
    }
}
