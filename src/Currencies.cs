/*
 * Lays out a row of currency displays: the hard label first, then the light label, then an
 * optional thumbs label. Each is placed to the left of the previous one by that one's measured
 * width, and the tap colliders are resized to match. Layout runs once in Start and again whenever
 * a money label, the stuff-enabled status or the user age changes. A language change only sets a
 * flag, so layout runs on the next Update. A shortcut-availability event switches both colliders
 * on or off, and every subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;

public class Currencies : UnityEngine.MonoBehaviour {

    public GameCenterButton gcButton;

    private float labelsOffset = 30;
    private float labelYPosition = -80;

    public MoneyLabel lightLabel;
    public MoneyLabel hardLabel;

    public UILabel thumbsLabel;
	
	/// <summary>
	/// Raised by a language change and cleared by Update after one layout pass, so repeated changes
	/// within a frame cause a single relayout.
	/// </summary>
	private bool shouldUpdate = false;

    private BoxCollider lightCollider;
    private BoxCollider hardCollider;

    // Use this for initialization
    void Start () {

        lightLabel.MoneyLabelChanged += MoneyLabelUpdated;
        hardLabel.MoneyLabelChanged += MoneyLabelUpdated;
        GameEventManager.OnStuffEnabledStatusChanged += OnStuffEnabledStatusChanged;

        GameEventManager.OnSetUserAge += HandleOnSetUserAge;
        // Colliders belong to each label's parent, the same object that layout moves and measures.
        if (lightCollider == null)
        {
            lightCollider = lightLabel.transform.parent.gameObject.GetComponent<BoxCollider>();
        }
        if (hardCollider == null)
        {
            hardCollider = hardLabel.transform.parent.gameObject.GetComponent<BoxCollider>();
        }
        GameEventManager.OnTurtlesLairMoneyShortcutAvailable += HandleOnTurtlesLairMoneyShortcutAvailable;
        ForeignFontManager.LanguageChanged += PrepareForUpdate;

        if (thumbsLabel != null) 
        {
            // Fills the thumbs text once at start, because the change event only fires on later
            // changes.
            ThumbsAmountChanged ();
            PlayerParameters.getInstance ().ThumbsAmountChanged += ThumbsAmountChanged;
        }
        
		UpdateLabelsPositions();
	}
	
	void OnDestroy ()
	{
        lightLabel.MoneyLabelChanged -= MoneyLabelUpdated;
        hardLabel.MoneyLabelChanged -= MoneyLabelUpdated;
        GameEventManager.OnStuffEnabledStatusChanged -= OnStuffEnabledStatusChanged;

        GameEventManager.OnSetUserAge -= HandleOnSetUserAge;
        GameEventManager.OnTurtlesLairMoneyShortcutAvailable -= HandleOnTurtlesLairMoneyShortcutAvailable;
        ForeignFontManager.LanguageChanged -= PrepareForUpdate;
        PlayerParameters.getInstance ().ThumbsAmountChanged -= ThumbsAmountChanged;
	}

    #region events

    private void Update()
    {
		if (shouldUpdate)
		{
			UpdateLabelsPositions();
			shouldUpdate = false;
		}
    }
	
	private void PrepareForUpdate()
	{
		shouldUpdate = true;
	}

    private void MoneyLabelUpdated()
    {
        UpdateLabelsPositions();
    }

    private void OnStuffEnabledStatusChanged(bool enabled)
    {
        UpdateLabelsPositions();
    }

    private void HandleOnSetUserAge(int intValue)
    {
        UpdateLabelsPositions();
    }

    #endregion

    #region private methods

    private void UpdateLabelsPositions()
    {
        // With a button width of 100 and labelsOffset 30, this gives -40 - 100 - 30 = -170; with
        // no button or zero width it stays at -40.
        float separatorWidth = -40 ;
        if (gcButton != null)
        {
            var width = gcButton.GetWidth();

            if (width > 0.0f)
            {
                separatorWidth -= width;
                separatorWidth -= labelsOffset;
            }
        }

        hardLabel.transform.parent.localPosition = new Vector3(separatorWidth, labelYPosition, 0f);
        var hardLabelWidth = NGUIMath.CalculateRelativeWidgetBounds(hardLabel.transform.parent).size.x;

        if (hardCollider != null)
        {
            // The collider is 20 units wider than the content and centred half its width left of
            // the parent origin, matching content that extends leftwards.
            hardCollider.size = new Vector3(hardLabelWidth + 20, hardCollider.size.y, hardCollider.size.z);
            hardCollider.center = new Vector3(-hardLabelWidth / 2, hardCollider.center.y, hardCollider.center.z);
        }

        // If the hard label is at -170 and 60 wide, the light label goes to -170 - 60 - 30 = -260.
        lightLabel.transform.parent.localPosition = new Vector3(hardLabel.transform.parent.localPosition.x - hardLabelWidth - labelsOffset, labelYPosition, 0f);
        var lightLabelWidth = NGUIMath.CalculateRelativeWidgetBounds(lightLabel.transform.parent).size.x;

        if (lightCollider != null)
        {
            lightCollider.size = new Vector3(lightLabelWidth + 20, lightCollider.size.y, lightCollider.size.z);
            lightCollider.center = new Vector3(-lightLabelWidth / 2, lightCollider.center.y, lightCollider.center.z);
        }

        if (thumbsLabel != null)
        {
            // Placed past both measured widths with two offsets between, using widths from this
            // same pass.
            thumbsLabel.transform.parent.localPosition = new Vector3(hardLabel.transform.parent.localPosition.x - hardLabelWidth - lightLabelWidth -2 * labelsOffset, labelYPosition, 0f);
        }
    }

    private void HandleOnTurtlesLairMoneyShortcutAvailable(bool available)
    {
        if (lightCollider != null)
        {
            lightCollider.enabled = available;
        }

        if (hardCollider != null)
        {
            hardCollider.enabled = available;
        }
    }

    private void ThumbsAmountChanged()
    {
        if (thumbsLabel != null)
        {
            // The x and y parts are truncated to whole numbers and shown as "x/y".
            var thumbsAmount = PlayerParameters.getInstance ().GetThumbsAmount (-1);
            thumbsLabel.text = ((int)thumbsAmount.x) + "/" + ((int)thumbsAmount.y);
        }
    }

    #endregion
}
