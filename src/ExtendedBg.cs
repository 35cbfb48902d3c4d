/*
 * Widens a background sprite once at start so that it covers screens wider than the sprite's own
 * aspect ratio; it never narrows it.
 */
using UnityEngine;

public class ExtendedBg : MonoBehaviour
{
    public UISprite bgSprite;
    
    // Use this for initialization
    void Start()
    {
        if(bgSprite == null)
        {
            bgSprite = gameObject.GetComponent<UISprite>();
        }

        if(bgSprite != null)
        {
            // Example: a 1024x768 sprite at unit scale gives 1.333, and a 1920x1080 screen gives
            // 1.778, so x is multiplied by 1.333. The scale is applied to this object's transform,
            // which is the sprite's own only when the sprite was taken from this object.
            float spriteAspectRatio = (bgSprite.width * bgSprite.transform.localScale.x) / (bgSprite.height * bgSprite.transform.localScale.y);
            float screenAspectRatio = (float)Screen.width / (float)Screen.height;

            if(screenAspectRatio > spriteAspectRatio)
            {
                Vector3 currentScale = transform.localScale;
                currentScale.x *= screenAspectRatio / spriteAspectRatio;
                transform.localScale = currentScale;
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
    }

}
