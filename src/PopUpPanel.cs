using UnityEngine;

/// <summary>
/// The content of one kind of pop-up in the pop-up window; PopUpMainPanel shows the panel whose
/// popUpType is opened. Subclasses fill in their own labels.
/// </summary>
public class PopUpPanel : MonoBehaviour
{
	public PopUpMainPanel.EPopUpType popUpType;
}
