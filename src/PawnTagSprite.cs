/*
 * Shows a marker under a tagged pawn, tinted from white toward red as its hp drops. Tag events
 * toggle it, and while tagged Update follows the pawn at ground height and recolors it. A team
 * combo hides it, and leaving super moves shows it again only if the pawn is still tagged.
 */
using UnityEngine;

public class PawnTagSprite : MonoBehaviour
{
    
    public Pawn pawnModel { get; set; }
    
    public bool tagged { get; set; }

    void Start()
    {
        pawnModel = transform.parent.gameObject.GetComponent<Pawn>();
        
        transform.localPosition = new Vector3(0,0,0);
        transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right);
     
        GameObject tagSprite = gameObject;

        // Starts fully transparent; Update sets alpha back to 1 once the pawn is tagged.
        tagSprite.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

        GameEventManager.OnPawnTagSet += OnPawnTagSet;
        GameEventManager.OnPawnTagUnset += OnPawnTagUnset;
        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;        
    }
    
    void OnDestroy()
    {
        GameEventManager.OnPawnTagSet -= OnPawnTagSet;
        GameEventManager.OnPawnTagUnset -= OnPawnTagUnset;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
    }
    
    void Update()
	{
        if (pawnModel && tagged)
        {
            // Same ground height as the shadow sprite, but with 0.099 instead of 0.1 added to z.
            transform.position = new Vector3(pawnModel.transform.position.x, -0.15f, pawnModel.transform.position.z + 0.099f);

            // Casting to float keeps the ratio fractional: 30 hp of 120 gives 0.25 and a color of
            // (1, 0.25, 0.25).
            float hpRatio = (((float)pawnModel.hp)/((float)pawnModel.hpMax));
            gameObject.GetComponent<tk2dSprite>().color = new Color(1, hpRatio, hpRatio, 1);
        }
	}

    public void OnPawnTagSet(Pawn pawn)
    {
        if (pawn == pawnModel)
        {
            tagged = true;

            // A tag during a team combo sets the flag but stays hidden until the combo ends.
            if (FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
            {
                renderer.enabled = true;
            }
        }
    }

    public void OnPawnTagUnset(Pawn pawn)
    {
        if (pawn == pawnModel)
        {
            tagged = false;
            renderer.enabled = false;
        }        
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        if (newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            renderer.enabled = false;
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Off && tagged)
        {
            renderer.enabled = true;
        }
    }
}
