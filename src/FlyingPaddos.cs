/*
 * Moves a reward icon, either a gem or a box, along a ballistic arc in local UI space once Launch
 * is called, and destroys it after it falls far below the view. Init can switch the sprite to a
 * box before launch, and a box never plays the launch sound.
 */
using UnityEngine;

public class FlyingPaddos : MonoBehaviour
{
    public enum FlyingPaddosType
    {
        Gem,
        Box
    }
    public UISprite rewardSprite;
    public bool hasStarted = false;
    /// <summary>
    /// Velocity in units per second, scaled by 600 in Update; with the default upward 4 and gravity
    /// 9.81, the peak comes after about 0.41 s at about 489 local units above the start.
    /// </summary>
    public Vector2 paddosCelerity = new Vector2(1.50f, 4.00f);
    private bool isGem = true;
    private float yAccel = -9.81f;

    public void Init(FlyingPaddosType type)
    {
        // Has no effect without a sprite or for Gem, which leaves the object as a gem that plays
        // the launch sound.
        if(rewardSprite != null && type == FlyingPaddosType.Box)
        {
            isGem = false;
            rewardSprite.spriteName = "woodbox";
            rewardSprite.MakePixelPerfect();
            rewardSprite.transform.localScale = Vector3.one / 2.6f;
        }
    }

    void Update()
    {
        if(hasStarted)
        {
            float deltaTime = Time.deltaTime;
            // Constant-acceleration step: displacement is v times dt plus a times dt squared over
            // 2, and both axes use the same 600 scale; z is forced to 0.
            transform.localPosition = new Vector3(transform.localPosition.x + (600.0f * (paddosCelerity.x * deltaTime)),
                                      transform.localPosition.y + (600.0f * ((paddosCelerity.y * deltaTime) + (yAccel * deltaTime * deltaTime / 2.0f))),
                                      0.0f);
            // Only the vertical velocity changes, so horizontal motion keeps its starting speed.
            paddosCelerity = new Vector2(paddosCelerity.x, paddosCelerity.y + yAccel * deltaTime);

            // Removes the object once it has fallen below -3000 in local space; nothing else ends
            // the motion.
            if (transform.localPosition.y < -3000.0f)
                NGUITools.Destroy(gameObject);
        }
    }

    public void Launch(bool noSound = false)
    {
        // Only gems play the sound, and noSound lets callers launch a gem silently.
        if(isGem && !noSound)
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
        hasStarted = true;
    }
}
