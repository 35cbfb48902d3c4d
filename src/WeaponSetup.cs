/*
 * Holds the animation model name that WeaponAttachement reads from a weapon prefab.
 */
using UnityEngine;

public class WeaponSetup : MonoBehaviour 
{
	public string animationModel;


}
