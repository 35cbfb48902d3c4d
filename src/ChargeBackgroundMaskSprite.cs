/*
 * Shows or hides a tinted mask sprite for attack charging, super-move phases and variable-speed
 * motion, with a color per situation. Every handler only sets the material color and toggles the
 * renderer. The most recent event wins, except that variable-motion events are ignored during a
 * TeamCombo. A game restart hides the mask.
 */
using UnityEngine;

public class ChargeBackgroundMaskSprite : MonoBehaviour {

    // Same alpha-based shader as the critical block sprite
    public Color chargeColor;

    // Same alpha-based shader as the critical block sprite
    public Color superMoveInputColor;

    // Same alpha-based shader as the critical block sprite
    public Color superMoveExecutionColor;

    // Same alpha-based shader as the critical block sprite
    public Color variableSpeedMotionColor;
	
	public void Start()
	{
        renderer.enabled = false;

        GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
        // Release is routed to the same handler as charge end, so both hide the mask.
        GameEventManager.OnAttackChargeReleased += OnAttackChargeEnd;

        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
        GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
        GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
        GameEventManager.OnGameRestart += OnGameRestart;
    }

    private void OnDestroy()
    {
        GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
        GameEventManager.OnAttackChargeReleased -= OnAttackChargeEnd;

        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
        GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
        GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
        GameEventManager.OnGameRestart -= OnGameRestart;
    }

    private void OnGameRestart()
    {
        renderer.enabled = false;
    }

    /// <summary>
    /// The pawn argument is not checked, so a charge by any pawn shows the mask.
    /// </summary>
    public void OnAttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        renderer.material.color = chargeColor;
        renderer.enabled = true;
    }

    public void OnAttackChargeEnd(Pawn pawn)
    {
        renderer.enabled = false;
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        // The start state is asked from FightManager rather than compared to a fixed enum value.
        if (newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState())
        {
            renderer.material.color = superMoveInputColor;
            renderer.enabled = true;
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Execution)
        {
            renderer.material.color = superMoveExecutionColor;
            renderer.enabled = true;            
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            renderer.material.color = Color.black;
            renderer.enabled = true;
        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Off ||
            newSuperMoveState == FightManager.SuperMoveState.PostTeamCombo)
        {
            renderer.enabled = false;
        }
    }

    void OnVariableMotionStart()
    {
        // During a TeamCombo the black team-combo mask is kept, and variable motion neither
        // recolors it nor hides it.
        if (FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
        {
            renderer.material.color = variableSpeedMotionColor;
            renderer.enabled = true;
        }
    }

    void OnVariableMotionEnd()
    {
        if (FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
        {
            renderer.enabled = false;
        }
    }
}
