/*
 * Runs a tutorial overlay with three parts: an explanation popup paged by '+' separators, a
 * reminder panel, and an animated hand that demonstrates the expected touch input. Callers set up
 * the hand with InitHand(type) and then start it with ShowHand(target, attribute), which puts it
 * in LaunchAnim; each frame Update sends it to the updater for that hand type, which reveals the
 * hand, animates it, and for the one-shot types moves it to Ended. Hand and label positions live
 * in a virtual space 1536 units tall centred on the screen; camera screen points are converted
 * into that space, and trail positions are converted back into world space. Close plays a check,
 * colour-flash and slide-away sequence chained through tween onFinished callbacks, guarded by
 * three flags, and ends by destroying this GameObject; OnDestroy detaches pending callbacks and
 * the separately instantiated trail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The public widget and panel references are Unity-serialized fields, and the methods below use
/// them without null checks.
/// </summary>
public class SOLRALIOTutosScreen : MonoBehaviour
{
	public GameObject explanationPopup;
	public GameObject reminderPanel;
	public GameObject handPanel;

	public UILabel explanationContentLabel;
	public UILabel reminderLabel;
	public UILabel handActionLabel;

	public UISprite explanationChatBgSprite;
	public UISprite handSprite;
	public UISprite specialExplanationSprite;
	public UISprite reminderBgSprite;
	public GameObject checkIconRight;

	/// <summary>
	/// Created by InitHand for the Swipe, Charge, PowerMove, QTE and PMAirAttack types, otherwise
	/// null. It is a separate root object, so OnDestroy destroys it explicitly.
	/// </summary>
	private GameObject swipeTrail1;

	/// <summary>
	/// Pages not yet shown, still joined by '+'. When it is empty, the next OnExplanationTap closes
	/// the popup instead of advancing.
	/// </summary>
	private string remainingExplanation = string.Empty;

	private HandState handState = HandState.DidNotBegin;
	/// <summary>
	/// Usually a Time.realtimeSinceStartup timestamp marking the start of the current animation
	/// phase. ShowHand resets it to 0 for Counter and SuperButton, so their first sprite flip
	/// happens on the first Anim frame.
	/// </summary>
	private float handCounter = 0f;
	private SOLRALIOTutoStep.ETutoHandType handType = SOLRALIOTutoStep.ETutoHandType.None;
	/// <summary>
	/// Pause before a one-shot movement starts and again after it ends, before the hand hides.
	/// </summary>
	private const float animIdleDuration = 0.3f;
	private GameObject handObjectTarget = null;
	/// <summary>
	/// checkingReminder, coloringReminder and closingReminder mark which step of the Close sequence
	/// is running. Each callback clears its own flag before setting the next, so at most one is
	/// true at a time.
	/// </summary>
	private bool checkingReminder = false;
	private bool coloringReminder = false;
	private bool closingReminder = false;
	private bool ingame = false;
	
	/// <summary>
	/// The offsets below are in the 1536-high virtual space produced by GetScreenPointForPosition,
	/// not in pixels.
	/// </summary>
	private Vector3 handSpriteScale = new Vector3(1.2f, 1.2f, 1f);
	private Vector3 standardHandOffset = new Vector3(114f, -75f, 0f);
	private Vector3 tappedHandOffset = new Vector3(110f, 0f, 0f);
	private Vector3 swipeTrail1Offset = new Vector3(-90,50,0);
	private Vector3 labelFromHandOffset = new Vector3(0,-200,0);

	/// <summary>
	/// Set to -1 when no shake is running; otherwise it holds the realtime deadline until which
	/// Update jitters the reminder panel.
	/// </summary>
	private float shakeTimer = -1f;
	private float shakeDuration = 0.4f;
	/// <summary>
	/// Toggled on each sprite flip to alternate between the one-finger and tap sprites. In the QTE
	/// SuperSwipe branch it instead picks the direction of travel.
	/// </summary>
	private bool handUp = false;

	//POWER MOVES
	private const float powerMoveAnimAmplitude = 800f;
	/// <summary>
	/// With an amplitude of 800, the power-move hand travels from 400 units on one side of its base
	/// point to 400 units on the other.
	/// </summary>
	private const float powerMoveAnimDuration = 0.5f;
	private PlayerAttack.EPowerMoveTouchType powerMoveTouchType;

	//SUPER AND FILL TP
	private float swipeAnimDuration = 0.3f;
	/// <summary>
	/// How long the NewMoveUsed label stays visible before the hand reaches Ended.
	/// </summary>
	private const float fillTPMeterLabelDuration = 0.5f;

	//COUNTER ATTACK
	private Vector3 counterHandPosition = new Vector3(450f, -250f, 0f);
	/// <summary>
	/// Base period of the tap-style sprite flips used by the Swipe, Counter, SuperButton and
	/// FrontendTap updaters.
	/// </summary>
	private float counterFrameDuration = 0.3f;

	//QTE
	private QTEEvent.EQTEEventType currentEventType;
	private Vector3 qteTapHandOffset = new Vector3(114f, -75f, 0f);
	private const float qteSwipeDuration = 0.3f;
	private const float qteDragDuration = 0.3f;
	/// <summary>
	/// Also used by ShowExplanation as the fade-in time of the popup widgets.
	/// </summary>
	private const float qteSuperSwipeDuration = 0.2f;
	/// <summary>
	/// SuperSwipe swings the hand back and forth between +200 and -200 units on x around its base
	/// point.
	/// </summary>
	private Vector3 superSwipeAmplitude = new Vector3(200, 0, 0);
	/// <summary>
	/// Delay before a QTE Swipe or Drag hand starts moving.
	/// </summary>
	private const float qteMovementIdleDuration = 0.15f;

	//AIR ATTACK
	private bool isInTheAirPhase = false;
	
	
	/// <summary>
	/// IsShowingHand counts LaunchAnim, Anim and Paused as visible. Update skips all hand logic in
	/// Disabled and Ended.
	/// </summary>
	private enum HandState
	{
		DidNotBegin, //hasn't been shown yet
		Disabled, //fully disabled, no update happening
		LookingForTarget,
		LaunchAnim,
		Paused,
		Anim, //plays the rest of the animation
		Ended //ends and requires another ShowHand() call to restart
	}


	/// <summary>
	/// Shows the popup and hides the reminder and hand panels. Only the first '+'-separated page is
	/// shown now; for example "A+B+C" shows "A" and keeps "B+C" for later taps.
	/// </summary>
	public void ShowExplanation( string content, string specialSpriteName = "", bool _ingame = true )
	{ 
		NGUITools.SetActive(explanationPopup,true);
		NGUITools.SetActive(reminderPanel,false);
		NGUITools.SetActive(handPanel,false);

		ingame = _ingame;

		// An empty sprite name hides the extra illustration. Otherwise it is shown at its native
		// pixel size, and UpdateExplanation reads its height.
		if(string.IsNullOrEmpty(specialSpriteName))
		{
			NGUITools.SetActive(specialExplanationSprite.gameObject,false);
		}
		else
		{
			NGUITools.SetActive(specialExplanationSprite.gameObject,true);
			specialExplanationSprite.spriteName = specialSpriteName;
			specialExplanationSprite.MakePixelPerfect();
		}

		// A content without '+' gives a single part, and the Remove call then leaves
		// remainingExplanation empty, so one tap closes the popup. A trailing '+' in "A+" also
		// leaves it empty.
		string[] contentParts = content.Split(new char[] {'+'});
		string firstPart = contentParts[0];
		
		//remove first part + 1 character if not the last part in case there's multiple parts
		remainingExplanation = content.Remove(0, contentParts.Length > 1 ? firstPart.Length+1 : firstPart.Length);
		
		// Must run after the special sprite has been toggled, because UpdateExplanation uses its
		// activeSelf to decide whether to reserve room for it.
		UpdateExplanation(firstPart);
		
		// Every widget under the popup starts fully transparent and fades to opaque over
		// qteSuperSwipeDuration (0.2s).
		UIWidget[] widgets = explanationPopup.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets)
		{
			widget.alpha = 0f;
			TweenAlpha.Begin(widget.gameObject, qteSuperSwipeDuration, 1f);
		}

		// Only in-game explanations notify GUIManager; frontend explanations are reported through
		// SOLRALIOFrontendTutosManager when the last page is tapped.
		if(ingame)
		{
			// Paired with PresentingTutoEnded, which HideExplanation or the final OnExplanationTap
			// calls for in-game explanations.
			GUIManager.GetInstance().PresentingTutoBegan();
		}
	}

	/// <summary>
	/// Sets the page text and grows the chat background to fit it: the label height times the font
	/// multiplier's y, plus 50 and the sprite height when the illustration is visible, plus a 150
	/// margin. For example, label 200, multiplier 1 and sprite 100 give 350 + 150 = 500.
	/// </summary>
	private void UpdateExplanation(string text)
	{
		explanationContentLabel.text = text;
		
		int explanationChatBgSize = (int)(explanationContentLabel.height * ForeignFontManager.instance.GetFontSizeMultiplier().y);

		if(specialExplanationSprite.gameObject.activeSelf)
		{
			Vector3 sprPos = specialExplanationSprite.transform.localPosition;
			// Places the illustration 50 units below the bottom of the scaled text block, measured
			// from the label's local y.
			sprPos.y = explanationContentLabel.transform.localPosition.y - explanationChatBgSize - 50;
			specialExplanationSprite.transform.localPosition = sprPos;

			explanationChatBgSize += 50 + specialExplanationSprite.height;
		}

		// The background only grows and never shrinks, so a shorter later page keeps the height of
		// the tallest page seen so far.
		if(explanationChatBgSize+150 > explanationChatBgSprite.height)
		{
			explanationChatBgSprite.height = explanationChatBgSize+150;
		}
	}

	/// <summary>
	/// Hides the hand and reminder panels as well as the popup. Only in-game calls notify
	/// GUIManager.
	/// </summary>
	public void HideExplanation( bool _ingame = true )
	{
		ingame = _ingame;
		NGUITools.SetActive(explanationPopup,false);
		NGUITools.SetActive(reminderPanel,false);
		NGUITools.SetActive(handPanel,false);

		if(ingame)
		{
			GUIManager.GetInstance().PresentingTutoEnded();
		}
	}
	
	/// <summary>
	/// Advances to the next page using the same split-and-remove step as ShowExplanation. When no
	/// pages are left, it closes the popup and reports the end to the in-game or frontend manager,
	/// depending on the ingame flag set by the last Show/HideExplanation call.
	/// </summary>
	public void OnExplanationTap()
	{		
		if(!string.IsNullOrEmpty(remainingExplanation))
		{
			string[] contentParts = remainingExplanation.Split(new char[] {'+'});
			string firstPart = contentParts[0];
			remainingExplanation = remainingExplanation.Remove(0, contentParts.Length > 1 ? firstPart.Length+1 : firstPart.Length);
			
			UpdateExplanation(firstPart);
		}
		else
		{
			NGUITools.SetActive(explanationPopup,false);

			// OnExplanationRead is called before PresentingTutoEnded.
			if(ingame)
			{
				SOLRALIOTutosManager.instance.OnExplanationRead();
				GUIManager.GetInstance().PresentingTutoEnded();
			}
			else //it's a frontend tuto
			{
				// This assumes a SOLRALIOFrontendTutosManager exists in the scene whenever ingame is
				// false.
				SOLRALIOFrontendTutosManager frontendTutoManager = FindObjectOfType(typeof(SOLRALIOFrontendTutosManager)) as SOLRALIOFrontendTutosManager;
				frontendTutoManager.OnExplanationEnded();
			}
		}
	}

	/// <summary>
	/// Hides the check icon so that it only appears once Close starts the validation animation.
	/// </summary>
	public void ShowReminder( string content )
	{
		NGUITools.SetActive(reminderPanel,true);
		NGUITools.SetActive(checkIconRight,false);
		reminderLabel.text = content;
	}

	/// <summary>
	/// Pops the label to twice its size, then eases it back over 0.3s to the font size multiplier
	/// scale, so localized fonts end at their usual scaling.
	/// </summary>
	public void UpdateReminder( string newContent )
	{
		reminderLabel.text = newContent;

		reminderLabel.transform.localScale = Vector3.one*2;
		Vector3 targetScale = new Vector3(ForeignFontManager.instance.GetFontSizeMultiplier().x,ForeignFontManager.instance.GetFontSizeMultiplier().y,1f);
		UITweener tweener = TweenScale.Begin(reminderLabel.gameObject,0.3f,targetScale);
		tweener.method = UITweener.Method.EaseIn;
    }

	/// <summary>
	/// Stores the hand type, activates the hand panel and keeps the sprite and label hidden until
	/// the updater's LaunchAnim step reveals them. It then does the setup for that type, such as
	/// creating the trail or placing the hand at a fixed spot.
	/// </summary>
	public void InitHand( SOLRALIOTutoStep.ETutoHandType type )
	{
		handType = type;
		NGUITools.SetActive(handPanel,true);
		NGUITools.SetActive(handSprite.gameObject,false);
		NGUITools.SetActive(handActionLabel.gameObject,false);
		handActionLabel.text = SOLRALIOTutosManager.instance.GetHandActionText();

		switch(handType)
		{
			case SOLRALIOTutoStep.ETutoHandType.None:
				// For None, the hand sprite and label objects are destroyed outright; Update never
				// runs hand logic for this type.
				NGUITools.Destroy(handActionLabel.gameObject);
				NGUITools.Destroy(handSprite.gameObject);
				break;

            case SOLRALIOTutoStep.ETutoHandType.Swipe:

				// Trails start inactive. The updater for the type positions them and activates
				// them at LaunchAnim.
				swipeTrail1 = InstantiateSwipeTrail();
            	NGUITools.SetActive(swipeTrail1,false);
           		break;

			case SOLRALIOTutoStep.ETutoHandType.Counter:
				// Counter uses a fixed spot at (450, -250) in virtual units, with the label 200
				// units below it.
				handSprite.transform.localPosition = counterHandPosition;
				handActionLabel.transform.localPosition = counterHandPosition + labelFromHandOffset;
				break;

			case SOLRALIOTutoStep.ETutoHandType.Charge:
			case SOLRALIOTutoStep.ETutoHandType.PowerMove:
				swipeTrail1 = InstantiateSwipeTrail();
            	NGUITools.SetActive(swipeTrail1,false);
				break;

			case SOLRALIOTutoStep.ETutoHandType.NewMoveUsed:
				handActionLabel.transform.localPosition = new Vector3(0,0,0);
				break;

			case SOLRALIOTutoStep.ETutoHandType.SuperButton:
				HUDManager hudManager = HUDManager.GetInstance();
				// Converts the super button's world position to pixels with the HUD camera,
				// recentres it, and scales it into the 1536-high space. For example, with a
				// 1024x768 screen, pixel (900, 100) becomes (388, -284), then (776, -568) after
				// the x2 scale, and (886, -568) with the tap offset.
				Vector3 superButtonScreenPoint = hudManager.GetComponentInChildren<Camera>().WorldToScreenPoint(hudManager.superButton.transform.position);
				superButtonScreenPoint.x -= Screen.width/2;
				superButtonScreenPoint.y -= Screen.height/2;
				float coef = 1536f/Screen.height;
				superButtonScreenPoint.Scale(new Vector3(coef,coef,coef));
				handSprite.transform.localPosition = superButtonScreenPoint + tappedHandOffset;
				handActionLabel.transform.localPosition = superButtonScreenPoint + new Vector3(40,-200,0);
				break;
			case SOLRALIOTutoStep.ETutoHandType.QTE:
				swipeTrail1 = InstantiateSwipeTrail();
				// Moves the trail and all its descendants onto the QTEUI layer. The QTE updater
				// converts trail positions with TeamComboManager's cameraUI rather than
				// Camera.main.
				SetLayerRecursively(LayerMask.NameToLayer("QTEUI"),swipeTrail1.transform);
            	NGUITools.SetActive(swipeTrail1,false);
				break;

			case SOLRALIOTutoStep.ETutoHandType.PMAirAttack:
				swipeTrail1 = InstantiateSwipeTrail();
            	NGUITools.SetActive(swipeTrail1,false);
				break;

		}
	}

	/// <summary>
	/// Stores the target and puts the hand into LaunchAnim, then reads specialAttribute by type:
	/// EPowerMoveTouchType for PowerMove and PMAirAttack, Vector3 for FrontendTap, EQTEEventType
	/// for QTE. Unboxing a null or a value of another type throws.
	/// </summary>
	public void ShowHand( GameObject target, object specialAttribute = null)
	{
		handObjectTarget = target;
		handState = HandState.LaunchAnim;

		switch(handType)
		{
			case SOLRALIOTutoStep.ETutoHandType.PowerMove:
				powerMoveTouchType = (PlayerAttack.EPowerMoveTouchType)specialAttribute;
				break;

			case SOLRALIOTutoStep.ETutoHandType.Counter:
				handCounter = 0f;
				handUp = false;
				break;

			case SOLRALIOTutoStep.ETutoHandType.NewMoveUsed:
				// Random.Range(0,2) on ints returns 0 or 1, so each of the two localized lines is
				// picked about half the time.
				handActionLabel.text = (UnityEngine.Random.Range(0,2) < 1) ? Localization.Get("tuto_fill_tp_meter_hand_action_1") : Localization.Get("tuto_fill_tp_meter_hand_action_2");
				break;

			case SOLRALIOTutoStep.ETutoHandType.SuperButton:
				handCounter = 0f;
				handUp = false;
				break;

			case SOLRALIOTutoStep.ETutoHandType.FrontendTap:
				handSprite.transform.localPosition = (Vector3)specialAttribute;
				break;

			case SOLRALIOTutoStep.ETutoHandType.QTE:
				currentEventType = (QTEEvent.EQTEEventType) specialAttribute;
				// The localization key ends with the enum member name, for example "..._Tap".
				handActionLabel.text = Localization.Get("tuto_qte_hand_action_"+currentEventType.ToString());
				// For QTE, the hand starts at the target's point as seen by cameraUI, and the
				// label sits 200 units below the hand.
				handSprite.transform.localPosition = GetScreenPointForObjectTarget( TeamComboManager.GetInstance().cameraUI ) + qteTapHandOffset;
				handActionLabel.transform.localPosition = handSprite.transform.localPosition + labelFromHandOffset;

				break;

			case SOLRALIOTutoStep.ETutoHandType.PMAirAttack:
				powerMoveTouchType = (PlayerAttack.EPowerMoveTouchType)specialAttribute;
				// A Default touch type means the air phase, which uses the vertical air swipe
				// without a trail. Any other type replays the power-move hand.
				isInTheAirPhase = powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.Default;
				if(isInTheAirPhase)
				{
					handActionLabel.text = Localization.Get("tuto_air_attack_hand_action_air");
				}
				else
				{
					handActionLabel.text = Localization.Get("tuto_air_attack_hand_action");
				}
				break;
		}
	}

	public bool IsShowingHand()
	{
		return (handState == HandState.LaunchAnim || handState == HandState.Anim || handState == HandState.Paused);
	}

	/// <summary>
	/// Hides the hand, label and trail and sets the state to Disabled so Update stops animating. A
	/// later ShowHand restarts from LaunchAnim.
	/// </summary>
	public void StopHand()
	{
		NGUITools.SetActive(handSprite.gameObject,false);
		NGUITools.SetActive(handActionLabel.gameObject,false);
		
		if(swipeTrail1 != null)
		{
           	NGUITools.SetActive(swipeTrail1,false);
		}

		handState = HandState.Disabled;
	}

	/// <summary>
	/// Calls made while a close sequence is running are ignored. With validation, the check icon
	/// shrinks from scale 10 to 1 over 0.8s while fading in over 0.3s. Its end triggers
	/// OnReminderChecked, then OnReminderColored, then OnReminderClosed, which destroys the screen.
	/// Without validation, the screen is destroyed at once.
	/// </summary>
	public void Close(bool validateReminderBeforeClosing = true)
	{
		if(checkingReminder || coloringReminder || closingReminder)
		{
			return;
		}


		if(validateReminderBeforeClosing)
		{
			NGUITools.SetActive(checkIconRight,true);
			checkIconRight.transform.localScale = Vector3.one*10;
			checkIconRight.GetComponent<UISprite>().alpha = 0;
			TweenAlpha.Begin(checkIconRight,0.3f,1);

			UITweener tweener = TweenScale.Begin(checkIconRight,0.8f,Vector3.one);
			tweener.method = UITweener.Method.EaseIn;
			// The final argument registers the callback as one-shot in NGUI, so it fires once and
			// is then removed from the tweener.
			EventDelegate.Add(tweener.onFinished, OnReminderChecked, true);

			checkingReminder = true;
		}
		else
		{
			NGUITools.Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Flashes the reminder background to a fixed highlight colour, then eases it to white over
	/// 0.4s while keeping the original alpha, and starts a 0.4s shake that Update drives.
	/// </summary>
	private void OnReminderChecked()
	{
		checkingReminder = false;
		coloringReminder = true;
		float originAlpha = reminderBgSprite.alpha;
		reminderBgSprite.color = new Color(0.76f,1f,0.02f,1f);

		var targetColor = Color.white;
		targetColor.a = originAlpha;

		UITweener tweener = TweenColor.Begin(reminderBgSprite.gameObject, 0.4f, targetColor);
		tweener.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tweener.onFinished, OnReminderColored, true);
		
		shakeTimer = Time.realtimeSinceStartup+shakeDuration;
	}

	private void OnReminderColored()
	{
		coloringReminder = false;
		// Slides the reminder panel down to local y -260 over 0.5s before the whole screen is
		// destroyed.
		UITweener tweener = TweenPosition.Begin(reminderPanel,0.5f,new Vector3(0,-260,0));
		tweener.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tweener.onFinished, OnReminderClosed, true);

		closingReminder = true;
	}

	private void OnReminderClosed()
	{
		closingReminder = false;
		// OnReminderClosed clears closingReminder before this call, so OnDestroy finds no pending
		// callback to detach.
		NGUITools.Destroy(this.gameObject);
	}

	/// <summary>
	/// Has two independent parts: the hand animation for the current type, and the reminder shake.
	/// Charge has no per-frame animation here.
	/// </summary>
	void Update()
	{
		if(handType != SOLRALIOTutoStep.ETutoHandType.None && handState != HandState.Disabled && handState != HandState.Ended )
		{	
			switch(handType)
			{
				case SOLRALIOTutoStep.ETutoHandType.PowerMove:
					UpdatePowerMoveHand();			
					break;

				case SOLRALIOTutoStep.ETutoHandType.Swipe:
					UpdateSwipe();			
					break;

				case SOLRALIOTutoStep.ETutoHandType.Counter:
					UpdateCounter();			
					break;

				case SOLRALIOTutoStep.ETutoHandType.Charge:
					break;

				case SOLRALIOTutoStep.ETutoHandType.NewMoveUsed:
					UpdateNewMoveUsed();
					break;

				case SOLRALIOTutoStep.ETutoHandType.SuperButton:
					UpdateSuperButton();
					break;

				case SOLRALIOTutoStep.ETutoHandType.FrontendTap:
					UpdateSimpletap();
					break;
				
				case SOLRALIOTutoStep.ETutoHandType.QTE:
					UpdateQTE();
					break;

				case SOLRALIOTutoStep.ETutoHandType.PMAirAttack:

					UpdatePMAirAttack();
					break;

			}
			
			
		}

		// While the deadline has not passed, the panel jumps to a random offset of up to ±20 units
		// on x and y each frame. After the deadline it snaps back to the origin and the timer is
		// disarmed.
		if(shakeTimer > 0)
		{
			if(Time.realtimeSinceStartup > shakeTimer)
			{
				shakeTimer = -1f;
				reminderPanel.transform.localPosition = Vector3.zero;
			}
			else
			{
				float shakeOffset = 20;

				reminderPanel.transform.localPosition = new Vector3(
					Random.Range(-shakeOffset,shakeOffset),
					Random.Range(-shakeOffset,shakeOffset),
					0f);
			}
		}
	}

	/// <summary>
	/// Does nothing while there is no target, so the state stays as it is. The base point is the
	/// target's screen point plus (0,100) and the standard hand offset. LaunchAnim places the hand
	/// 400 units before the start of the stroke and shows the trail. Anim waits 0.3s, lerps over
	/// 0.5s, holds, and ends after 0.3*2 + 0.5 = 1.1s.
	/// </summary>
	private void UpdatePowerMoveHand()
	{
		if(handObjectTarget != null)
		{			
			Vector3 labelVerticalOffset = new Vector3(0,100,0);
			Vector3 screenPoint = GetScreenPointForObjectTarget();
			screenPoint += labelVerticalOffset + standardHandOffset;

			switch(handState)
			{
				case HandState.LaunchAnim:
			
					NGUITools.SetActive(handSprite.gameObject,true);
					NGUITools.SetActive(handActionLabel.gameObject,true);
					handSprite.spriteName = "handOneFinger";
					handSprite.MakePixelPerfect();
					handSprite.transform.localScale = handSpriteScale;
					
					// The net label position is the target point plus the standard hand offset
					// plus (0,-100), with z -2.
					handActionLabel.transform.localPosition =  screenPoint + new Vector3(0,-100f,-2f) - labelVerticalOffset;

					if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.RightLeft)
					{
						// For RightLeft the hand starts 400 units to the left and Anim moves it to
						// 400 units to the right. The other three types follow the matching start
						// and end pairs below.
						handSprite.transform.localPosition = screenPoint + new Vector3(-powerMoveAnimAmplitude/2,0f,0f);
					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.LeftRight)
					{
						handSprite.transform.localPosition = screenPoint + new Vector3(powerMoveAnimAmplitude/2,0f,0f);						
					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.UpUp)
					{
						handSprite.transform.localPosition = screenPoint + new Vector3(0,-powerMoveAnimAmplitude/2,0);
					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.DownDown)
					{
						handSprite.transform.localPosition = screenPoint + new Vector3(0,powerMoveAnimAmplitude/2,0);
					}

					handCounter = Time.realtimeSinceStartup;

					// Reverses GetScreenPointForPosition for the trail. It removes the hand offset
					// so the trail follows the fingertip, scales by Screen.height/1536, moves back
					// to bottom-left-origin pixels, and projects through Camera.main at depth 1.
					Vector3 worldPosition = handSprite.transform.localPosition;
					worldPosition -= standardHandOffset;
					float handPixelConvert = Screen.height/1536f;
					worldPosition.Scale(new Vector3(handPixelConvert,handPixelConvert,handPixelConvert));
					worldPosition.x += Screen.width/2;
					worldPosition.y += Screen.height/2;
					worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(worldPosition.x,worldPosition.y,1f));

					// The trail was instantiated without a parent, so its localPosition is its
					// world position.
					swipeTrail1.transform.localPosition = worldPosition;
					
					NGUITools.SetActive(swipeTrail1,true);	

					handState = HandState.Anim;
					break;

				case HandState.Anim:

					Vector3 fromPosition = screenPoint;
					Vector3 toPosition = screenPoint;

			
					if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.RightLeft)
					{
						fromPosition += new Vector3(-powerMoveAnimAmplitude/2,0f,0f);
						toPosition += new Vector3(powerMoveAnimAmplitude/2,0f,0f);

					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.LeftRight)
					{
						fromPosition += new Vector3(powerMoveAnimAmplitude/2,0f,0f);
						toPosition += new Vector3(-powerMoveAnimAmplitude/2,0f,0f);
					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.UpUp)
					{
						fromPosition += new Vector3(0,-powerMoveAnimAmplitude/2,0);
						toPosition += new Vector3(0,powerMoveAnimAmplitude/2,0);
					}
					else if(powerMoveTouchType == PlayerAttack.EPowerMoveTouchType.DownDown)
					{
						fromPosition += new Vector3(0,powerMoveAnimAmplitude/2,0);
						toPosition += new Vector3(0,-powerMoveAnimAmplitude/2,0);
					}

					float frameRatio = 0f;
					// The ratio stays at 0 during the idle delay. For example, 0.55s after launch
					// it is (0.55-0.3)/0.5 = 0.5, which puts the hand at the midpoint.
					if(Time.realtimeSinceStartup-handCounter-animIdleDuration>0f)
					{
						frameRatio = (Time.realtimeSinceStartup-handCounter-animIdleDuration)/powerMoveAnimDuration;
					}

					if(frameRatio > 1)
					{
						frameRatio = 1;
					}

					Vector3 screenPointForMove = Vector3.Lerp(fromPosition,toPosition, frameRatio);
					handSprite.transform.localPosition =  screenPointForMove;

					Vector3 newTrailsPosition = handSprite.transform.localPosition;
					newTrailsPosition -= standardHandOffset;
					float handPixelConvert2 = Screen.height/1536f;
					newTrailsPosition.Scale(new Vector3(handPixelConvert2,handPixelConvert2,handPixelConvert2));
					newTrailsPosition.x += Screen.width/2;
					newTrailsPosition.y += Screen.height/2;
					newTrailsPosition = Camera.main.ScreenToWorldPoint(new Vector3(newTrailsPosition.x,newTrailsPosition.y,1f));

					swipeTrail1.transform.localPosition = newTrailsPosition;

					handActionLabel.transform.localPosition =  screenPoint + new Vector3(0,-100f,-2f) - labelVerticalOffset;

					// Ends once 1.1s have passed since launch, leaving the hand at the end point
					// for the last 0.3s.
					if(Time.realtimeSinceStartup-animIdleDuration*2-powerMoveAnimDuration-handCounter>0f)
					{
						NGUITools.SetActive(handSprite.gameObject,false);
						NGUITools.SetActive(handActionLabel.gameObject,false);
						handState = HandState.Ended;
					}
					
					break;
			}
		}
	}

	/// <summary>
	/// Keeps the hand and label on the moving target every frame. It alternates sprites: after
	/// switching to the tap sprite the timer is moved back by 0.15s, so the tap sprite shows for
	/// 0.15s and the one-finger sprite for 0.3s. It never ends by itself.
	/// </summary>
	private void UpdateSwipe()
	{
		Vector3 labelVerticalOffset = new Vector3(0,50,0);
		Vector3 screenPoint = GetScreenPointForObjectTarget();
		screenPoint += labelVerticalOffset + tappedHandOffset;
		handSprite.transform.localPosition =  screenPoint;
		handActionLabel.transform.localPosition = screenPoint + labelFromHandOffset;

		if(handState == HandState.LaunchAnim)
		{
			NGUITools.SetActive(handSprite.gameObject,true);
			NGUITools.SetActive(handActionLabel.gameObject,true);
			handState = HandState.Anim;
		}


		if(handState == HandState.Anim && Time.realtimeSinceStartup-handCounter > counterFrameDuration)
		{
			if(handUp)
			{
				handSprite.spriteName = "handTap";
			}
			else
			{
				handSprite.spriteName = "handOneFinger";
			}
			handSprite.MakePixelPerfect();
			handSprite.transform.localScale = handSpriteScale;

			handUp = !handUp;
			handCounter = Time.realtimeSinceStartup;

			if(!handUp)
			{
				handCounter -= counterFrameDuration/2;
			}
		}
	}


	/// <summary>
	/// PMAirAttack calls this with a vertical path and no trail. The hand starts 400 units before
	/// the base point, either left and 50 up or straight below. It waits 0.3s, moves 800 units over
	/// 0.3s, and ends after 0.9s. If the target disappears during Anim, it ends at once.
	/// </summary>
	private void UpdateAirSwipe(bool showTrails = true, bool horizontal = true)
	{
		Vector3 labelVerticalOffset = new Vector3(0,50,0);
		Vector3 screenPoint = GetScreenPointForObjectTarget();
		screenPoint += labelVerticalOffset + standardHandOffset;
		
		switch(handState)
		{
			case HandState.LaunchAnim:

				// With no target, LaunchAnim simply waits; it moves on on the first frame a target
				// exists.
				if(handObjectTarget != null)
				{
					NGUITools.SetActive(handSprite.gameObject,true);
					NGUITools.SetActive(handActionLabel.gameObject,true);
			
					handSprite.spriteName = "handOneFinger";
					handSprite.MakePixelPerfect();
					handSprite.transform.localScale = handSpriteScale;
					
					handActionLabel.transform.localPosition =  new Vector3(screenPoint.x,screenPoint.y,-2f);
					handSprite.transform.localPosition = screenPoint + (horizontal ? new Vector3(-400f,50f,0f) : new Vector3(0f,-400f,0f));
					handCounter = Time.realtimeSinceStartup;


					if(showTrails)
					{
						Vector3 worldTrailsPosition = handSprite.transform.localPosition;
						// Unlike the power-move path, the trail here is shifted by
						// swipeTrail1Offset rather than by subtracting the hand offset.
						worldTrailsPosition += swipeTrail1Offset;
						float handPixelConvert = Screen.height/1536f;
						worldTrailsPosition.Scale(new Vector3(handPixelConvert,handPixelConvert,handPixelConvert));
						worldTrailsPosition.x += Screen.width/2;
						worldTrailsPosition.y += Screen.height/2;
						worldTrailsPosition = Camera.main.ScreenToWorldPoint(new Vector3(worldTrailsPosition.x,worldTrailsPosition.y,1f));
						
						swipeTrail1.transform.localPosition = worldTrailsPosition;
						
						NGUITools.SetActive(swipeTrail1,true);	
					}

					handState = HandState.Anim;
				}

				break;

			case HandState.Anim:

				if(handObjectTarget != null)
				{
					handActionLabel.transform.localPosition = new Vector3(screenPoint.x,screenPoint.y,-2f);

					Vector3 fromPosition = screenPoint + (horizontal ? new Vector3(-400f,50f,0f) : new Vector3(0f,-400f,0f));
					Vector3 toPosition = screenPoint + (horizontal ? new Vector3(400f,50f,0f) : new Vector3(0f,400f,0f));
				
					float frameRatio = 0f;
					if(Time.realtimeSinceStartup-handCounter-animIdleDuration>0f)
					{
						frameRatio = (Time.realtimeSinceStartup-handCounter-animIdleDuration)/swipeAnimDuration;
					}

					if(frameRatio > 1)
					{
						frameRatio = 1;
					}

					Vector3 screenPointForMove = Vector3.Lerp(fromPosition,toPosition, frameRatio);
					handSprite.transform.localPosition =  screenPointForMove;
					
					if(showTrails)
					{
						Vector3 worldTrailsPosition = screenPointForMove;
						worldTrailsPosition += swipeTrail1Offset;
						float handPixelConvert = Screen.height/1536f;
						worldTrailsPosition.Scale(new Vector3(handPixelConvert,handPixelConvert,handPixelConvert));
						worldTrailsPosition.x += Screen.width/2;
						worldTrailsPosition.y += Screen.height/2;
						worldTrailsPosition = Camera.main.ScreenToWorldPoint(new Vector3(worldTrailsPosition.x,worldTrailsPosition.y,1f));
						
						swipeTrail1.transform.localPosition = worldTrailsPosition;
					}

					if(Time.realtimeSinceStartup-animIdleDuration*2-swipeAnimDuration-handCounter>0f)
					{
						NGUITools.SetActive(handSprite.gameObject,false);
						NGUITools.SetActive(handActionLabel.gameObject,false);
						handState = HandState.Ended;
						handCounter = Time.realtimeSinceStartup;		
					}
				}
				else
				{
					NGUITools.SetActive(handSprite.gameObject,false);
					NGUITools.SetActive(handActionLabel.gameObject,false);
					handState = HandState.Ended;
					handCounter = Time.realtimeSinceStartup;
				}
				
				break;
		}
	}

	/// <summary>
	/// Uses the fixed position set in InitHand and the same uneven flip rhythm as UpdateSwipe:
	/// 0.15s on the tap sprite and 0.3s on the one-finger sprite. It repeats until StopHand.
	/// </summary>
	private void UpdateCounter()
	{
		if(handState == HandState.LaunchAnim)
		{
			NGUITools.SetActive(handSprite.gameObject,true);
			NGUITools.SetActive(handActionLabel.gameObject,true);
			handState = HandState.Anim;
		}


		if(handState == HandState.Anim && Time.realtimeSinceStartup-handCounter > counterFrameDuration)
		{
			if(handUp)
			{
				handSprite.spriteName = "handTap";
			}
			else
			{
				handSprite.spriteName = "handOneFinger";
			}
			handSprite.MakePixelPerfect();
			handSprite.transform.localScale = handSpriteScale;

			handUp = !handUp;
			handCounter = Time.realtimeSinceStartup;

			if(!handUp)
			{
				handCounter -= counterFrameDuration/2;
			}
		}
	}

	/// <summary>
	/// NewMoveUsed shows only the label, with no hand sprite, for 0.5s and then ends.
	/// </summary>
	private void UpdateNewMoveUsed()
	{
		if(handState == HandState.LaunchAnim)
		{
			NGUITools.SetActive(handActionLabel.gameObject,true);
			handState = HandState.Anim;
			handCounter = Time.realtimeSinceStartup;
		}


		if(handState == HandState.Anim && Time.realtimeSinceStartup-handCounter > fillTPMeterLabelDuration)
		{
			NGUITools.SetActive(handActionLabel.gameObject,false);
			handState = HandState.Ended;
		}
	}


	/// <summary>
	/// Recomputes the super button's position every frame, so the hand follows the button if it
	/// moves. The label placement works out to the same spot InitHand used.
	/// </summary>
	private void UpdateSuperButton()
	{
		if(handState == HandState.LaunchAnim)
		{
			NGUITools.SetActive(handSprite.gameObject,true);
			NGUITools.SetActive(handActionLabel.gameObject,true);
			handState = HandState.Anim;
		}

		if(handState == HandState.Anim)
		{
			HUDManager hudManager = HUDManager.GetInstance();
			Vector3 superButtonScreenPoint = hudManager.GetComponentInChildren<Camera>().WorldToScreenPoint(hudManager.superButton.transform.position);
			superButtonScreenPoint.x -= Screen.width/2;
			superButtonScreenPoint.y -= Screen.height/2;
			float coef = 1536f/Screen.height;
			superButtonScreenPoint.Scale(new Vector3(coef,coef,coef));
			superButtonScreenPoint += tappedHandOffset;
			handSprite.transform.localPosition = superButtonScreenPoint;
			handActionLabel.transform.localPosition = superButtonScreenPoint - tappedHandOffset + new Vector3(40,-200,0);

			if(Time.realtimeSinceStartup-handCounter > counterFrameDuration)
			{
				if(handUp)
				{
					handSprite.spriteName = "handTap";
				}
				else
				{
					handSprite.spriteName = "handOneFinger";
				}
				handSprite.MakePixelPerfect();
				handSprite.transform.localScale = handSpriteScale;

				handUp = !handUp;
				handCounter = Time.realtimeSinceStartup;

				if(!handUp)
				{
					handCounter -= counterFrameDuration/2;
				}
			}
		}
	}

	/// <summary>
	/// Alternates sprites every 0.3s in equal phases with no offset trick. It neither moves the
	/// hand nor shows the label, and it repeats until StopHand. FrontendTap places the hand through
	/// ShowHand, and QTE Tap activates the label itself.
	/// </summary>
	private void UpdateSimpletap()
	{
		if(handState == HandState.LaunchAnim)
		{
			NGUITools.SetActive(handSprite.gameObject,true);
			handState = HandState.Anim;
		}


		if(handState == HandState.Anim && Time.realtimeSinceStartup-handCounter > counterFrameDuration)
		{
			if(handUp)
			{
				handSprite.spriteName = "handTap";
			}
			else
			{
				handSprite.spriteName = "handOneFinger";
			}
			handSprite.MakePixelPerfect();
			handSprite.transform.localScale = handSpriteScale;


			handUp = !handUp;
			handCounter = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Branches on the QTE event type: Tap reuses the simple tap, Swipe and Drag run a one-shot
	/// stroke with a trail, and SuperSwipe swings back and forth continuously. Any other event type
	/// leaves the hand untouched.
	/// </summary>
	private void UpdateQTE()
	{	
		if(currentEventType == QTEEvent.EQTEEventType.Tap)
		{
			// The label is switched on only on the launch frame, because UpdateSimpletap moves the
			// state to Anim during that same call.
			if(handState == HandState.LaunchAnim)
			{
				NGUITools.SetActive(handActionLabel.gameObject,true);
			}

			UpdateSimpletap();
		}
		else if(currentEventType == QTEEvent.EQTEEventType.Swipe || currentEventType == QTEEvent.EQTEEventType.Drag)
		{
			Vector3 manualInputPoint;
			Vector3 manualInputEndPoint;
			float duration = ((currentEventType == QTEEvent.EQTEEventType.Swipe)) ? qteSwipeDuration : qteDragDuration;
			bool flipSprite = true;
			
			if(currentEventType == QTEEvent.EQTEEventType.Swipe)
			{
				// Swipe endpoints come from the component's origin and destination. These are
				// taken as cameraUI pixel coordinates, projected into the world, then converted
				// back into the 1536-high space. Drag starts at the target itself.
				QTEEventSwipe swipeEvent = handObjectTarget.GetComponent<QTEEventSwipe>();
				manualInputPoint = GetScreenPointForPosition( TeamComboManager.GetInstance().cameraUI,ConvertUiToWorldPosition( swipeEvent.origin ) )+qteTapHandOffset;
				manualInputEndPoint = GetScreenPointForPosition( TeamComboManager.GetInstance().cameraUI,ConvertUiToWorldPosition( swipeEvent.destination ) )+qteTapHandOffset;
				// Swipe keeps the one-finger sprite for the whole stroke. Drag switches to the tap
				// sprite while the hand is moving.
				flipSprite = false;
			}
			else
			{
				QTEEventDrag dragEvent = handObjectTarget.GetComponent<QTEEventDrag>();
				manualInputPoint = GetScreenPointForObjectTarget( TeamComboManager.GetInstance().cameraUI ) + qteTapHandOffset;
				manualInputEndPoint = GetScreenPointForPosition( TeamComboManager.GetInstance().cameraUI,ConvertUiToWorldPosition( dragEvent.destination ) ) + qteTapHandOffset;
			}
			
			switch(handState)
			{
				case HandState.LaunchAnim:
			
					if(handObjectTarget != null)
					{
						NGUITools.SetActive(handSprite.gameObject,true);
						NGUITools.SetActive(handActionLabel.gameObject,true);
				
						handSprite.spriteName = "handOneFinger";
						handSprite.MakePixelPerfect();
						handSprite.transform.localScale = handSpriteScale;
						
						handActionLabel.transform.localPosition =  manualInputPoint + labelFromHandOffset;
						handSprite.transform.localPosition = manualInputPoint;
						
						handCounter = Time.realtimeSinceStartup;
						
						Vector3 worldTrailsPosition = handSprite.transform.localPosition;
						// Depth is zeroed so the pixel conversion depends only on x and y. The
						// trail is then placed at depth 1 from cameraUI.
						worldTrailsPosition.z = 0;
						worldTrailsPosition += swipeTrail1Offset;
						float handPixelConvert = Screen.height/1536f;
						worldTrailsPosition.Scale(new Vector3(handPixelConvert,handPixelConvert,handPixelConvert));
						worldTrailsPosition.x += Screen.width/2;
						worldTrailsPosition.y += Screen.height/2;
						worldTrailsPosition = TeamComboManager.GetInstance().cameraUI.ScreenToWorldPoint(new Vector3(worldTrailsPosition.x,worldTrailsPosition.y,1f));
						
						swipeTrail1.transform.localPosition = worldTrailsPosition;
						
						NGUITools.SetActive(swipeTrail1,true);	
						
						handState = HandState.Anim;
						// Here handUp means the finger has not been pressed yet, which lets Drag
						// switch to the tap sprite exactly once when movement begins.
						handUp = true;
					}
					
					break;
				
				case HandState.Anim:
					
					float frameRatio = 0f;
					// Waits 0.15s, then lerps over 0.3s. The stroke is complete at 0.45s, and the
					// hand hides once 0.3 + 0.3 = 0.6s have passed since launch.
					if(Time.realtimeSinceStartup-handCounter-qteMovementIdleDuration>0f)
					{
						frameRatio = (Time.realtimeSinceStartup-handCounter-qteMovementIdleDuration)/duration;
						if( flipSprite && handUp && frameRatio>0 && frameRatio <=1 )
						{
							handSprite.spriteName = "handTap";
							handSprite.MakePixelPerfect();
							handSprite.transform.localScale = handSpriteScale;
							handUp = false;
						}
					}
					
					if(frameRatio > 1)
					{
						frameRatio = 1;
						// After arrival, Drag returns to the one-finger sprite. handUp stays
						// false, so this reassignment repeats every frame until the hand ends.
						if( flipSprite && !handUp )
						{
							handSprite.spriteName = "handOneFinger";
							handSprite.MakePixelPerfect();
							handSprite.transform.localScale = handSpriteScale;
							handUp = false;
						}
					}
					
					Vector3 screenPointForMove = Vector3.Lerp(manualInputPoint,manualInputEndPoint, frameRatio);
					handSprite.transform.localPosition =  screenPointForMove;
					handActionLabel.transform.localPosition =  screenPointForMove+labelFromHandOffset;
					
					Vector3 newTrailsPosition = handSprite.transform.localPosition;
					newTrailsPosition.z = 0;
					newTrailsPosition += swipeTrail1Offset;
					float handPixelConvert2 = Screen.height/1536f;
					newTrailsPosition.Scale(new Vector3(handPixelConvert2,handPixelConvert2,handPixelConvert2));
					newTrailsPosition.x += Screen.width/2;
					newTrailsPosition.y += Screen.height/2;
					newTrailsPosition = TeamComboManager.GetInstance().cameraUI.ScreenToWorldPoint(new Vector3(newTrailsPosition.x,newTrailsPosition.y,1f));
					
					swipeTrail1.transform.localPosition = newTrailsPosition;
					
					if(Time.realtimeSinceStartup-animIdleDuration-duration-handCounter>0f)
					{
						NGUITools.SetActive(handSprite.gameObject,false);
						NGUITools.SetActive(handActionLabel.gameObject,false);
						handState = HandState.Ended;
						handCounter = Time.realtimeSinceStartup;		
					}
					break;
			}
			
		}
		else if(currentEventType == QTEEvent.EQTEEventType.SuperSwipe)
		{
			// SuperSwipe never reaches Ended. handUp starts true, giving a stroke from +200 to
			// -200 on x, and each completed 0.2s stroke flips the direction.
			if(handState == HandState.LaunchAnim)
			{
				handUp = true;
			}
			
			Vector3 baseScreenPoint = GetScreenPointForObjectTarget( TeamComboManager.GetInstance().cameraUI ) + qteTapHandOffset;
			Vector3 fromPosition = baseScreenPoint;
			Vector3 toPosition = baseScreenPoint;
			// Removing the tap offset puts the label 200 units straight below the target's point,
			// not below the hand.
			handActionLabel.transform.localPosition =  baseScreenPoint + labelFromHandOffset - qteTapHandOffset;
			if(handUp)
			{
				fromPosition += superSwipeAmplitude;
				toPosition -= superSwipeAmplitude;
			}
			else
			{
				fromPosition -= superSwipeAmplitude;
				toPosition += superSwipeAmplitude;
			}
			
			float duration = qteSuperSwipeDuration;
			
			switch(handState)
			{
				case HandState.LaunchAnim:
					
					if(handObjectTarget != null)
					{
						NGUITools.SetActive(handSprite.gameObject,true);
						NGUITools.SetActive(handActionLabel.gameObject,true);
						
						handSprite.spriteName = "handOneFinger";
						handSprite.MakePixelPerfect();
						handSprite.transform.localScale = handSpriteScale;
						
						handSprite.transform.localPosition = fromPosition;
						
						handCounter = Time.realtimeSinceStartup;
						
						Vector3 worldTrailsPosition = handSprite.transform.localPosition;
						worldTrailsPosition.z = 0;
						worldTrailsPosition += swipeTrail1Offset;
						float handPixelConvert = Screen.height/1536f;
						worldTrailsPosition.Scale(new Vector3(handPixelConvert,handPixelConvert,handPixelConvert));
						worldTrailsPosition.x += Screen.width/2;
						worldTrailsPosition.y += Screen.height/2;
						worldTrailsPosition = TeamComboManager.GetInstance().cameraUI.ScreenToWorldPoint(new Vector3(worldTrailsPosition.x,worldTrailsPosition.y,1f));
						
						swipeTrail1.transform.localPosition = worldTrailsPosition;
						
						NGUITools.SetActive(swipeTrail1,true);	
						handState = HandState.Anim;
					}
					
					break;
				
				case HandState.Anim:
					
					float frameRatio = 0f;
					// There is no idle delay here. Vector3.Lerp clamps the ratio, so on the frame
					// it exceeds 1 the hand sits at the end point while the direction and timer
					// reset for the next stroke.
					if(Time.realtimeSinceStartup-handCounter>0f)
					{
						frameRatio = (Time.realtimeSinceStartup-handCounter)/duration;	
					}
					if(frameRatio > 1)
					{
						handUp = !handUp;
						handCounter = Time.realtimeSinceStartup;		
					}
					
					Vector3 screenPointForMove = Vector3.Lerp(fromPosition,toPosition, frameRatio);
					handSprite.transform.localPosition =  screenPointForMove;
					
					Vector3 newTrailsPosition = screenPointForMove;
					newTrailsPosition.z = 0;
					newTrailsPosition += swipeTrail1Offset;
					float handPixelConvert2 = Screen.height/1536f;
					newTrailsPosition.Scale(new Vector3(handPixelConvert2,handPixelConvert2,handPixelConvert2));
					newTrailsPosition.x += Screen.width/2;
					newTrailsPosition.y += Screen.height/2;
					newTrailsPosition = TeamComboManager.GetInstance().cameraUI.ScreenToWorldPoint(new Vector3(newTrailsPosition.x,newTrailsPosition.y,1f));
					
					swipeTrail1.transform.localPosition = newTrailsPosition;
					
					break;
			}
		}
	}

	/// <summary>
	/// The touch type given to ShowHand chooses between the power-move stroke and the vertical air
	/// swipe without a trail.
	/// </summary>
	void UpdatePMAirAttack()
	{
		if(!isInTheAirPhase)
		{
			UpdatePowerMoveHand();	
		}
		else
		{
			UpdateAirSwipe(false, false);
		}
	}

	/// <summary>
	/// Loads the trail prefab from Resources at the path in Tweakables and instantiates it at the
	/// scene root with no parent.
	/// </summary>
	private GameObject InstantiateSwipeTrail()
	{
		return (GameObject)Instantiate(Resources.Load(Tweakables.swipeTrailPrefabPath));
	}

	/// <summary>
	/// Uses Camera.main when no camera is given.
	/// </summary>
	private Vector3 GetScreenPointForObjectTarget( Camera specialCamera = null )
	{
		return GetScreenPointForPosition(specialCamera,handObjectTarget.transform.position);
	}
		
	/// <summary>
	/// Projects a world position to pixels, moves the origin to the screen centre, drops depth, and
	/// scales so the screen height spans 1536 units. For example, on a 1024x768 screen, pixel (612,
	/// 484) becomes (100, 100) and then (200, 200).
	/// </summary>
	private Vector3 GetScreenPointForPosition( Camera specialCamera, Vector3 position )
	{
		if(specialCamera == null)
		{
			specialCamera = Camera.main;
		}

		Vector3 screenPoint =  specialCamera.WorldToScreenPoint(position);
		screenPoint.x -= Screen.width/2;
		screenPoint.y -= Screen.height/2;
		screenPoint.z = 0;

		//Conversion from resolution dependant to 1536 forced based
		float handPixelConvert = 1536f/Screen.height;
		screenPoint = Vector3.Scale(screenPoint,Vector3.one*handPixelConvert);

		return screenPoint;
	}

	/// <summary>
	/// Destroys the root-level trail, which is not a child of this object, then detaches the
	/// callback of any close step still running. This stops a finishing tween from calling back
	/// into this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		if(swipeTrail1 != null )
		{
			NGUITools.Destroy(swipeTrail1);
		}

		// Only the tween for the step recorded by the flags is looked up. Disabling it keeps it
		// from finishing later.
		if(checkingReminder)
		{
			UITweener tweener = checkIconRight.GetComponent<TweenScale>();
			if(tweener != null)
			{
				EventDelegate.Remove(tweener.onFinished, OnReminderChecked);
				tweener.enabled = false;
			}
		}
		else if (coloringReminder)
		{
			UITweener tweener = reminderBgSprite.gameObject.GetComponent<TweenScale>();
			if(tweener != null)
			{
				EventDelegate.Remove(tweener.onFinished, OnReminderColored);
				tweener.enabled = false;
			}
		}
		else if (closingReminder)
		{
			// Covers destruction from elsewhere while the panel is sliding away.
			UITweener tweener = reminderPanel.GetComponent<TweenPosition>();
			if(tweener != null)
			{
				EventDelegate.Remove(tweener.onFinished, OnReminderClosed);
				tweener.enabled = false;
			}
		}
	}
	/// <summary>
	/// Treats x and y as cameraUI pixel coordinates and projects them one unit beyond the near clip
	/// plane.
	/// </summary>
	Vector3 ConvertUiToWorldPosition( Vector3 uiPosition )
	{
		Camera cameraUi = TeamComboManager.GetInstance().cameraUI;
		return cameraUi.ScreenToWorldPoint(new Vector3(uiPosition.x, uiPosition.y, cameraUi.nearClipPlane+1));
	}

	/// <summary>
	/// Sets the layer depth-first; enumerating a Transform yields its direct children, and the
	/// recursion reaches deeper levels.
	/// </summary>
	private void SetLayerRecursively(int layer, Transform child)
    {
        (child).gameObject.layer = layer;
        foreach (Transform tran in child)
		{
            SetLayerRecursively(layer, tran);
		}
    }
}
