/*
 * Draws a pawn's shadow, scaled to the pawn's sensor radius, and turns it blue while the pawn is
 * tagged. For gaming pawns Update places it in world space under the pawn every frame; other pawns
 * keep it as a local child on the Pawns layer with a fixed tilt. It hides during a team combo and
 * reappears when super moves turn off.
 */
using UnityEngine;

public class PawnShadowSprite : MonoBehaviour
{
    
    public Pawn pawnModel { get; set; }
    public Color originalColor { get; set; }

    public bool tagged { get; set; }

    private void Start()
    {
        pawnModel = transform.parent.gameObject.GetComponent<Pawn>();        
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        if (sprite)
        {
            // A radiusSensor of 0.5 and a ratio of 2 give a uniform scale of 1.
            float scale = pawnModel.radiusSensor * Tweakables.pawnShadowScaleToRadiusRatio;
            sprite.scale = new Vector3(scale, scale, scale);
        }
        
        transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right);

        // cache color
        originalColor = renderer.material.color;
        
        // The color is cached before the tag handlers subscribe, so an untag restores the starting
        // color.
        GameEventManager.OnPawnTagSet += OnPawnTagSet;
        GameEventManager.OnPawnTagUnset += OnPawnTagUnset;

        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;

        if (pawnModel != null && !pawnModel.isGamingPawn)
        {
            gameObject.layer = LayerMask.NameToLayer("Pawns");
            transform.localPosition = new Vector3(0, -0.15f, 0);
        }
        
    }


    void OnDestroy()
    {
        GameEventManager.OnPawnTagSet -= OnPawnTagSet;
        GameEventManager.OnPawnTagUnset -= OnPawnTagUnset;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
    }
    
	void Update()
	{        
	    if (pawnModel && pawnModel.isGamingPawn)
        {
            // Height is fixed at -0.15 with the pawn's x and its z plus 0.1, so the shadow stays
            // on the ground whatever the pawn's height.
            transform. position = new Vector3(pawnModel.transform.position.x, -0.15f, pawnModel.transform.position.z + 0.1f);

            if (tagged)
            {
                // Reapplied every frame while tagged, overriding any other change to the material
                // color.
                renderer.material.color = Color.blue;
            }
        }
        else if (pawnModel && !pawnModel.isGamingPawn)
        {
                // Rotation and local position are reset each frame for non-gaming pawns.
                transform.rotation = Quaternion.Euler(new Vector3(120, 0, 0));
            transform.localPosition = new Vector3(0, -0.15f, 0);
        }
	}

    public void OnPawnTagSet(Pawn pawn)
    {
        if (pawn == pawnModel)
        {
            tagged = true;
            renderer.material.color = Color.blue;
        }
    }

    public void OnPawnTagUnset(Pawn pawn)
    {
        if (pawn == pawnModel)
        {
            tagged = false;
            renderer.material.color = originalColor;
        }
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        if (newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            renderer.enabled = false;
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Off)
        {
            // Other super-move states leave visibility unchanged.
            renderer.enabled = true;
        }
    }

}
