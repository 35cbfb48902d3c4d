/*
 * Shows a shaking last-wave banner. It starts hidden, appears when a new enemy wave begins and the
 * fight manager says the last wave should be announced, and hides again on restart or when a
 * variable motion starts outside a team combo. While it is active, Update jitters its local
 * position every frame.
 */
using UnityEngine;

public class LastWavePanel : MonoBehaviour
{
	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so each axis offset falls between -7 and
	/// 6.
	/// </summary>
	private const int maxShakeAmpl = 7;

	void Start()
	{
		NGUITools.SetActive(gameObject, false);
		GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
	}

	void OnDestroy()
	{
		GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
	}

	private void OnNewEnnemyWave(int waveNumber, int waveTotal)
	{
		if(FightManager.GetInstance().ShouldAlertLastWave())
		{
			NGUITools.SetActive(gameObject, true);
		}
	}
	
	private void OnGameRestart()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	private void OnVariableMotionStart()
	{
		if(FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	void Update()
	{
		int rx = UnityEngine.Random.Range(-maxShakeAmpl, maxShakeAmpl);
		int ry = UnityEngine.Random.Range(-maxShakeAmpl, maxShakeAmpl);

		transform.localPosition = new Vector3(rx, ry, 0.0f);
	}
}
