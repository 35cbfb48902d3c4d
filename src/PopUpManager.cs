using UnityEngine;

/// <summary>
/// Keeps the pop-up window across scenes and opens it for MenuManager; made on first use.
/// </summary>
public class PopUpManager : MonoBehaviour
{
	private static PopUpManager _instance;

	public PopUpMainPanel mainPanel;

	public static PopUpManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("PopUpManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<PopUpManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		// The window is hidden until a pop-up opens.
		MakeWindow();
		NGUITools.SetActive(mainPanel.gameObject, false);
	}

	void MakeWindow()
	{
		GameObject panel = (GameObject)Instantiate(Resources.Load("PopUps/PopUpMainPanel"));
		panel.transform.parent = transform;
		mainPanel = panel.GetComponent<PopUpMainPanel>();
	}

	/// <summary>
	/// Each pop-up gets a new window, so that its panel starts anew (panels set their texts in Start).
	/// </summary>
	public void Open(PopUpMainPanel.EPopUpType type)
	{
		Destroy(mainPanel.gameObject);
		MakeWindow();
		mainPanel.Show(type);
	}

	/// <summary>
	/// The back key answers No. Callers don't send it while the Loading pop-up is up.
	/// </summary>
	public void OnEscape()
	{
		mainPanel.Close(PopUpMainPanel.EPopUpButtonType.No);
	}
}
