/*
 * Stretches and shifts NGUI widgets horizontally, once at Start, so layouts authored for a
 * 2048-wide 4:3 reference fit the current screen's aspect ratio. The static screenWidth and ratio
 * properties compute and cache, on first read, a width scaled to the reference height and its
 * ratio to 2048. Every instance then multiplies by that ratio its own x position, the widths of
 * its stretchable elements and the x positions of its movable elements.
 */
using UnityEngine;


public class AdaptableUIElement : MonoBehaviour
{
    public GameObject[] stretchableElements;
    public GameObject[] movableElements;
    
    /**
     * To know if the elements in this gameObject have to be adapted **along** with the gameObject.
     */
    public bool adaptSelfPosition = true;

    private static int referenceWidth = 2048;
    private static float _ratio = -1; // ratio vs the max width we can have without gaps, .i.e vs screenWidth * 4/3.
    private static int _screenWidth = -1; // width of the screen with a ratio 4/3.

    /// <summary>
    /// Computed on first read and cached, so later screen resizes are not picked up. Once the raw
    /// Screen.width is stored, the property read inside the formula returns that raw width, so the
    /// result is 1536 * Screen.width / Screen.height in integer math; a 1920x1080 screen gives
    /// 2730.
    /// </summary>
    public static int screenWidth
    {
        get
        {
            if (_screenWidth <= 0)
            {
                _screenWidth = Screen.width;
                int screenHeight = Screen.height;
                int maxHeight = (referenceWidth *3)/4;
                _screenWidth = maxHeight * screenWidth / screenHeight;
            }
            return _screenWidth;
        }
    }

    /// <summary>
    /// Also cached after the first read: 2730 / 2048 gives about 1.333, while a 4:3 screen gives
    /// exactly 1.0 and leaves elements unchanged.
    /// </summary>
    public static float ratio
    {
        get
        {
            if (_ratio <= 0)
            {
                _ratio =(float) screenWidth / (float) referenceWidth;
            }
            return _ratio;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Values are multiplied rather than set, so the editor values are taken as reference-width
        // values; Start runs once, so each value is scaled only once.
        if (adaptSelfPosition)
        {
            Vector3 pos = this.transform.localPosition;
            pos.x = pos.x * ratio;
            this.transform.localPosition = pos;
        }

        // Each supported component is scaled independently. Widths are cast to int, which
        // truncates. The clip region's z component holds its width.
        foreach (GameObject go in stretchableElements)
        {
            UISprite uiSprite = go.GetComponent<UISprite>();
            if (uiSprite != null)
            {
                uiSprite.width = (int) (uiSprite.width* ratio);
            }

            BoxCollider boxCollider = go.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                Vector3 boxColliderSize = boxCollider.size;
                boxColliderSize.x = boxColliderSize.x * ratio;
                boxCollider.size = boxColliderSize;
            }

            UIPanel uiPanel = go.GetComponent<UIPanel>();
            if (uiPanel != null)
            {
                Vector4 clipRegion = uiPanel.baseClipRegion;
                clipRegion.z *= ratio;
                uiPanel.baseClipRegion = clipRegion;
            }

            UILabel uiLabel = go.GetComponent<UILabel>();
            if (uiLabel != null)
            {
                uiLabel.width = (int) (uiLabel.width * ratio);
            }
        }

        // Only x changes, so the spacing between elements widens or narrows with the ratio.
        foreach (GameObject go in movableElements)
        {
            Vector3 pos = go.transform.localPosition;
            pos.x *= ratio;
            go.transform.localPosition = pos;
        }
    }

    void Update()
    {
    }
}
