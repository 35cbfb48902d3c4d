/*
 * Base for a frontend tutorial step that works with a SOLRALIOFrontendTutosManager on the same
 * object. Start checks the player's completion record for GetTutoId and calls Enable or Disable. A
 * subclass signals readiness with TutoIsReady. Update then counts down launchTimerDuration while
 * CanTutoBeLaunched holds, and afterwards hands the tuto to the manager. CompletedTuto notifies
 * the manager and disables the tuto unless it is forced.
 */
using UnityEngine;

public class SOLRALIOFrontendTuto : MonoBehaviour 
{
	protected SOLRALIOFrontendTutosManager manager;
	protected bool isActive = false;
	/// <summary>
	/// Launch countdown in seconds; any negative value means no launch is pending.
	/// </summary>
	protected float readyToLaunch = -1;
	protected float launchTimerDuration = 0.1f;
	
	/// <summary>
	/// Expects a SOLRALIOFrontendTutosManager on the same object. A completed tuto is disabled unless
	/// forced.
	/// </summary>
	public virtual void Start() 
	{
		manager = this.gameObject.GetComponent<SOLRALIOFrontendTutosManager>();
		
		// Deactivate tuto if already played
		if(PlayerParameters.getInstance().hasTutoBeenCompleted(GetTutoId()) && !ShouldForceTuto())
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}
	
	protected virtual void Enable()
	{
	}
	
	protected virtual void Disable()
	{
	}
	
	protected virtual void OnDestroy()
	{
		if(isActive) Disable();
	}
	
	protected virtual bool ShouldForceTuto() {
		return false;
	}
	
	public virtual string GetTutoId()
	{
		return string.Empty;
	}
	
	protected virtual void TutoIsReady()
	{
		readyToLaunch = launchTimerDuration;
	}
	
	protected virtual bool CanTutoBeLaunched()
	{
		return !TurtlesLairManager.instance.IsLoading();
	}
	
	public virtual string GetExplanation()
	{
		return Localization.Get("tuto_"+GetTutoId()+"_explanation");
	}
	
	public virtual void OnExplanationRead()
	{
	}
	
	public virtual void CompletedTuto()
	{
		manager.OnTutoEnded();
		if(!ShouldForceTuto()) {
			Disable();
		}
	}
	
	protected virtual void Update()
	{
		if(readyToLaunch >= 0)
		{
			if(CanTutoBeLaunched())
			{
				readyToLaunch -= Time.deltaTime;
				if(readyToLaunch < 0)
				{
					StartTuto();
					readyToLaunch = -1f;
				}
			}
			else
			{
				// The full countdown restarts whenever launching is blocked, so the tuto starts
				// only after launchTimerDuration of unbroken launchable time; with 0.1 s, a
				// loading frame at 0.05 s puts it back to 0.1.
				readyToLaunch = launchTimerDuration;
			}
		}
	}
	
	protected virtual void StartTuto()
	{
		manager.StartTuto(this);
	}
	
	public virtual Vector3 GetHandOffset()
	{
		return Vector3.zero;
	}
	
	public virtual void OnAndroidBackButton()
	{
	}
}
