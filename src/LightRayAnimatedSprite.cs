/*
 * Plays a light-ray sprite on the parent pawn when its animation fires the "LightRay" trigger, and
 * swaps the textures on every material of the pawn's skinned mesh to meshTexture. The original
 * textures are recorded on the first swap and put back on game restart. textureChanged ties the
 * two together so that the originals are recorded and restored only once per swap.
 */
using UnityEngine;

public class LightRayAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType
    {
        LightRay = 0,
        None
    }

    /// <summary>
    /// The texture applied to every material of the skinned mesh while the light ray plays.
    /// </summary>
    public Texture meshTexture;

    private static string[] animNames = new string[] {
        "lightray",
        "",
    };

    public AnimType currentAnim
    {
        get;
        set;
    }

    public SkinnedMeshRenderer skinnedMeshRenderer
    {
        get;
        set;
    }
    /// <summary>
    /// Allocated on the first swap and sized to the material count at that time. Restoring assumes
    /// the count has not changed since.
    /// </summary>
    public Texture[] originalTextures
    {
        get;
        set;
    }
    /// <summary>
    /// True between a swap and the next restore. ChangeMeshTextures and OnGameRestart both read it.
    /// </summary>
    public bool textureChanged
    {
        get;
        set;
    }

    // y offset from pawn mesh
    public float offsetY = -0.5f;

    public override void Start()
	{
		base.Start();
        
        transform.localPosition = Vector3.zero;

        StopAnim();

        textureChanged = false;
        GameObject pawnGO = gameObject.transform.parent.gameObject;
        skinnedMeshRenderer = pawnGO.GetComponentInChildren<SkinnedMeshRenderer>();

        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
        GameEventManager.OnGameRestart += OnGameRestart;
    }

    private void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
        GameEventManager.OnGameRestart -= OnGameRestart;
    }

    private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (gameObject == this.transform.parent.gameObject)
        {
            if (aei.triggerName.Equals("LightRay"))
            {
                // The facing flag is flipped only while the position is computed, so the ray is
                // placed on the opposite side of the mesh. It is restored before the mirror
                // setting reads it.
                pawn.shouldFlipFacingDirection = !pawn.shouldFlipFacingDirection;
                transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, new Vector3(0f, offsetY, 0f));
                pawn.shouldFlipFacingDirection = !pawn.shouldFlipFacingDirection;
                mirrorOrientation = pawn.shouldFlipFacingDirection;
                PlayAnim(AnimType.LightRay);
                ChangeMeshTextures();
            }
        }
    }

    public void PlayAnim(AnimType animType)
    {
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim()
    {
        base.StopAnim();
        
        currentAnim = AnimType.None;
    }

    void ChangeMeshTextures()
    {
        Material[] skinnedMat = skinnedMeshRenderer.materials;
        if (originalTextures == null)
        {
            originalTextures = new Texture[skinnedMat.Length];
        }
        for (int i = 0; i < skinnedMat.Length; i++)
        {
            // A second trigger before restart keeps the textures recorded by the first.
            if (!textureChanged)
            {
                originalTextures[i] = skinnedMat[i].mainTexture;
            }
            skinnedMat[i].mainTexture = meshTexture;
        }
        textureChanged = true;
    }

    void ResetTextures()
    {
        // Writes back the recorded textures by index and clears the flag, so the next trigger
        // records afresh.
        Material[] skinnedMat = skinnedMeshRenderer.materials;
        for (int i = 0; i < skinnedMat.Length; i++)
        {
            skinnedMat[i].mainTexture = originalTextures[i];
        }
        textureChanged = false;
    }

    private void OnGameRestart()
    {
        // The check makes sure restore runs only after a swap, when originalTextures has been
        // filled.
        if (textureChanged)
        {
            ResetTextures();
        }
    }
}
