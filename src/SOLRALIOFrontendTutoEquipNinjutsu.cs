/*
 * Tutorial that becomes ready after a power move is bought while the lair is on the Ninjas screen.
 * It subscribes to the purchase event only while active, and it completes as soon as its
 * explanation is read or the Android back button is pressed.
 */
using UnityEngine;

public class SOLRALIOFrontendTutoEquipNinjutsu : SOLRALIOFrontendTuto
{
	public override void Start() 
	{
		base.Start();
	}
	
	protected override void OnDestroy() 
	{
		base.OnDestroy();
	}
	
	protected override void Enable()
	{
		if(!isActive) GameEventManager.OnPowerMoveBought += HandleOnPowerMoveBought;
		isActive = true;
	}
	
	protected override void Disable()
	{
		if(isActive) GameEventManager.OnPowerMoveBought -= HandleOnPowerMoveBought;
		isActive = false;
	}
	
	protected override bool ShouldForceTuto() {
		return false;
	}

	private void HandleOnPowerMoveBought ()
	{
		if(TurtlesLairManager.instance.currentState == TurtlesLairManager.ETurtlesLairState.Ninjas)
		{
			TutoIsReady();
		}
	}
	
	public override string GetTutoId()
	{
		return "equipNinjutsu";
	}

	protected override bool CanTutoBeLaunched()
	{
		return base.CanTutoBeLaunched();
	}
	
	public override void OnExplanationRead()
	{
		CompletedTuto();
	}
	
	public override void OnAndroidBackButton() {
		CompletedTuto();
	}
}
