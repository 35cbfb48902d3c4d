using UnityEngine;

/// <summary>
/// Static helpers for converting between world meters, screen pixels and asset pixels.
/// </summary>
public class CoordinateManager
{
    private static float pixelToMeterRatio{ get; set; }
		
    public static float ConvertMeterToPixel(float metreValue)
    {
        // The ratio is computed lazily on first use and then kept for the rest of the run, so
        // later screen or camera size changes are not picked up.
        if (pixelToMeterRatio <= 0)
        {
            // An orthographic camera shows twice its size in world units vertically, so with a
            // 10-unit size on a 1080-pixel screen the ratio is 54 pixels per meter.
            pixelToMeterRatio = Screen.height / (Camera.main.orthographicSize * 2.0f);
        }

        return metreValue * pixelToMeterRatio;
    }


    /// <summary>
    /// Gets the asset pixel per meter ratio.
    /// We use this ratio to determine the size of our asset in meters.
    /// </summary>
    /// <returns>The asset pixel per meter ratio.</returns>
    public static float GetAssetPixelPerMeterRatio()
    {
        return 269.4737f;
    }

    /// <summary>
    /// Gets the scale for asset.
    /// 
    /// We use this to calculate the size (in the engine) of a specifically-sized asset. 
    /// For instance, we requiret that turtle's should be 0.6m in size; but their actual size (in cocos2d) might be 195 pixels. 
    /// By calling this function, you can derive the ratio that will make it always be 0.6m. 
    /// You can then set the object's size to this to ensure that it will always be of the same size in meters
    /// </summary>
    /// <returns>The scale for asset.</returns>
    /// <param name="desiredSizeMeters">Size meters.</param>
    /// <param name="assetSizePixel">Asset size pixel.</param>
    public static float GetScaleForAsset(float desiredSizeMeters, float assetSizePixel)
    {
        float assetPixelPerMeterRatio = GetAssetPixelPerMeterRatio();
        float desiredSizeInEngine = desiredSizeMeters * assetPixelPerMeterRatio; 
        // With a 0.6 m target and a 195-pixel asset this gives 0.6 * 269.4737 / 195, about 0.83; a
        // zero asset size yields infinity.
        return desiredSizeInEngine / assetSizePixel;
    }
    
}
