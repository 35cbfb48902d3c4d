/*
 * Keeps a 2D orthographic main camera following the player horizontally inside an arena that can
 * be wider than the screen. At start, it derives the arena width, either from a reference aspect
 * or from the tagged background's width minus a shake margin on each side. It moves the arena
 * border sensors, the walls and the floor scale to match that width. It then works out how far the
 * camera may pan either side of its starting position. Each frame, the camera eases toward the
 * clamped player x and publishes the visible left and right limits. Restart and team-combo super
 * moves snap the camera back to its starting position.
 */
using UnityEngine;

//
// Purpose: Allows for camera to be used to pan back and forth in "game level"
//
public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so GetInstance returns null until this component has started.
    /// </summary>
    private static CameraManager instance;                      // Singleton
    public float arenaBufferForShake = 0.19f;

    public Vector3 referencePosition
    {
        get;
        set;
    }

    public float referenceSize
    {
        get;
        set;
    }

    public Vector3 targetPosition
    {
        get;
        set;
    }

    public float buffer
    {
        get;
        set;
    }

    public float screenHalfWidth
    {
        get;
        set;
    }

    public float screenLimitLeftX
    {
        get;
        set;
    }

    public float screenLimitRightX
    {
        get;
        set;
    }
    
    private bool disablePan
    {
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        
        // With an orthographic size of 5, viewHeight is 10 and the default arena width is 1.775 *
        // 10 = 17.75 world units.
        float referenceWidth = 1.775f;                                  // hard coded to the default native width based on 1080p (viewport coordinates)
        // Full visible height, which is twice the orthographic size.
        float viewHeight = Camera.main.orthographicSize * 2f;
        float width = referenceWidth * viewHeight;

        GameObject background = GameObject.FindWithTag ("Background");
        if (background) 
        {
            ArenaSize arenaSize = background.GetComponent<ArenaSize>();
            if( arenaSize )
            {
                float bgWidth = arenaSize.GetBackgroundWidth();

                if( bgWidth > 0 )
                {
                    // These offsets are measured against the default half width before the arena
                    // is resized. Elements therefore keep their distance beyond the arena edge
                    // when they are repositioned around the new half width.
                    float halfSize = width / 2;
                    float rightWallOffset = 0;
                    float borderOffset = 0;
                    GameObject temp;
                    
                    // get the offset of the wall objects too
                    temp = GameObject.Find ("ArenaBorderSensorRight");
                    if( temp )
                    {
                        rightWallOffset = (temp.transform.position.x) - halfSize;
                    }
                    
                    temp = GameObject.Find ("wallRight");
                    if( temp )
                    {
                        borderOffset = (temp.transform.position.x) - halfSize;
                    }

                    // adjust the playable level width due to background being bigger
                    width = (bgWidth - 2*arenaBufferForShake);
                    referenceWidth = width / viewHeight;
                    
                    // adjust the left, right, back, and front walls
                    halfSize = width / 2;

                    // arena right
                    SetArenaElementPosition (true, halfSize, rightWallOffset, "ArenaBorderSensorRight", false);
                    
                    // arena left
                    SetArenaElementPosition (false, halfSize, rightWallOffset, "ArenaBorderSensorLeft", false);
                    
                    // arena right wall
                    SetArenaElementPosition (true, halfSize, borderOffset, "wallRight", true);
                    
                    // arena left wall
                    SetArenaElementPosition (false, halfSize, borderOffset, "wallLeft", false);
                }
            }
        }
        else
        {
            Logger.LogWarning(Logger.Mask_Background, "No GameObject with the tag \"Background\". Arena will not be resized to background.", this.gameObject);
        }

        float aspect = (float)Screen.width / (float)Screen.height;
        float screenWidth = aspect * viewHeight;
        this.screenHalfWidth = screenWidth / 2;
        // The pan range is half the amount by which the arena is wider than the visible area. For
        // example, an arena 19.62 wide and a screen 17.78 wide give a buffer of 0.92, so the
        // camera can shift 0.92 units either way. A zero or negative buffer means the screen
        // already shows the whole arena.
        buffer = (width - screenWidth) / 2;
        
        referencePosition = Camera.main.transform.position;
        this.referenceSize = Camera.main.orthographicSize;

        // With room to pan, the limits start centred on x = 0 and are refreshed by Update as the
        // camera moves. Without room, they stay at 0 because Update never pans.
        if( buffer > 0 )
        {
            this.screenLimitLeftX = -this.screenHalfWidth;
            this.screenLimitRightX = this.screenHalfWidth;
        }
        else
        {
            this.screenLimitLeftX = 0;
            this.screenLimitRightX = 0;
        }

        // register to events
        GameEventManager.OnGameRestart += this.OnGameRestart;
        GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
        GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
    }

    private void OnDestroy()
    {
        GameEventManager.OnGameRestart -= this.OnGameRestart;
        GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
        GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
    }

    public static CameraManager GetInstance()
    {
        return instance;
    }

    void OnGameRestart()
    {
        Camera.main.transform.position = referencePosition;

        disablePan = false;
    }
    
    void Update()
    {
        PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
        if (player)
        {
            if (buffer > 0 && !disablePan )
            {
                Vector3 playerCenter = player.transform.position;
                float playerCenterX = playerCenter.x;
                
                // make sure it remains in bounds
                float clampedX = playerCenterX;
                // The player's world x is used directly as the camera offset, limited to plus or
                // minus buffer. The camera therefore follows the player until the arena edge would
                // come into view.
                clampedX = Mathf.Clamp(clampedX, -buffer, buffer);

                // pan the camera to the target
                targetPosition = referencePosition + new Vector3(clampedX, 0f, 0);
                // Interpolating by deltaTime times the smoothness factor moves the camera a
                // fraction of the remaining distance each frame, which eases it in rather than
                // snapping it. A fraction above 1 overshoots, so the smoothness factor must stay
                // small relative to the frame rate.
                Vector3 newPos = Vector3.Lerp(Camera.main.transform.position, targetPosition, Time.deltaTime * Tweakables.cameraLerpSmoothness);
                Camera.main.transform.position = newPos;

                // Other code can read these limits to know what is on screen. They are only
                // updated while panning is active.
                screenLimitLeftX = newPos.x - screenHalfWidth;
                screenLimitRightX = newPos.x + screenHalfWidth;
            }
        }
    }
    
    void OnVariableMotionStart()
    {
    }
    
    void OnVariableMotionEnd()
    {
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        // TeamCombo freezes panning and recentres the camera. TeamComboTransitionOut leaves
        // panning as it is, so it stays frozen through the transition. Any other state turns
        // panning back on.
        if(newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            disablePan = true;
            Camera.main.transform.position = referencePosition;
        }
        else if (newSuperMoveState != FightManager.SuperMoveState.TeamComboTransitionOut)
        {
            disablePan = false;
        }
    }
    
    void SetArenaElementPosition(bool bRight, float halfSize, float offset, string gameObjectName, bool scaleFloor)
    {
        GameObject gameObject = null;
        gameObject = GameObject.Find (gameObjectName);
        if( gameObject )
        {
            // The element is placed at plus or minus (halfSize + offset) on x. For example, a half
            // width of 9.81 with an offset of 0.5 puts a right element at 10.31 and a left one at
            // -10.31, with y and z unchanged.
            float gameObjectPos = halfSize + offset;
            if( !bRight )
            {
                gameObjectPos *= -1;
            }
            gameObject.transform.position = new Vector3( gameObjectPos, gameObject.transform.position.y, gameObject.transform.position.z);
            
            // floor fix so the player's can see it to the edge
            gameObject = GameObject.Find ("Floor");
            if( gameObject )
            {
                float floorScaleX = Mathf.Abs(gameObjectPos * 2); 
                
                gameObject.transform.localScale = new Vector3( floorScaleX, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
            }
        }
    }
}
