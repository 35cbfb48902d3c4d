/*
 * Describes one attack: its input, base animation id, type and positioning values, plus runtime
 * fields that shape the animation name actually played. ProcessAnimIdUsed builds animIdUsed from
 * the base id and those fields, and it runs on every animId assignment, so setting animId can roll
 * a new random variant. The list helpers expand the base id into its numbered variant names.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackInfo {
	public string _animId;


	public AttackInfo() {
		ResetRunTimeVariables();
	}

	public AttackInfo( 
		Pawn.AttackInput attackInput_, 
		string animId_, 
		Pawn.AttackInput attackInputShort_, 
		int animIdRandomRange_,
		Pawn.AttackType attackType_,
		float counterDistance_,
		float timeToPosition_
		) {
		attackInput = attackInput_;
		animId = animId_;
		attackInputShort = attackInputShort_;
		animIdRandomRange = animIdRandomRange_;
		attackType = attackType_;

		timeToPosition = timeToPosition_;
		counterDistance = counterDistance_;

		ResetRunTimeVariables();

		// The animId assignment above already built animIdUsed, but before the random range and
		// input were set; this call rebuilds it with all fields in place.
		ProcessAnimIdUsed();
	}

	public override string ToString() {
		return string.Format("<AttackInfo> attackInput: {0}, animId: {1}, attackInputShort: {2}, animIdRandomRange: {3}, attackType: {4} attackInput: {5}, timeToPosition: {6}, counterDistance: {7}, animIdUsed: {8}, animIdNumberUsed: {9}, attackOrientation: {10}, ordinalPosition: {11}, ordinalHitPosition: {12}",
		                     attackInput.ToString(),
		                     animId,
		                     attackInputShort.ToString(),
		                     animIdRandomRange,
		                     attackType.ToString(),
		                     attackInput.ToString(),
		                     timeToPosition,
		                     counterDistance,
		                     animIdUsed,
		                     animIdNumberUsed,
		                     attackOrientation.ToString(),
		                     ordinalPosition,
		                     ordinalHitPosition
		);
	}

	public Pawn.AttackInput attackInput { get; set; }
	public string animId {
		get { return _animId; }
		set { _animId = value; ProcessAnimIdUsed(); }
	}
	public Pawn.AttackInput attackInputShort { get; set; }
	public int animIdRandomRange { get; set; }
	public Pawn.AttackType attackType { get; set; }

	public float timeToPosition { get; set; }
	public float counterDistance { get; set; }

	public string animIdUsed { get; set; }
	public int animIdNumberUsed { get; set; }

	public Pawn.AttackOrientation attackOrientation { get; set;}

	public int ordinalPosition { get; set;}
	public int ordinalHitPosition { get; set;}

	public void ResetRunTimeVariables() {
		attackOrientation = Pawn.AttackOrientation.None;
		ordinalPosition = 0;
		ordinalHitPosition = 0;
	}

	/// <summary>
	/// Appends suffixes in a fixed order: orientation, two-digit ordinal position, then two-digit
	/// variant number. E.g. base "kick", no orientation, ordinalPosition 2, range 3 and a roll of 1
	/// gives "kick_02_01". Team combo attacks reuse the stored animIdNumberUsed instead of rolling.
	/// </summary>
	public void ProcessAnimIdUsed() {
		animIdUsed = animId;

		if(attackOrientation != Pawn.AttackOrientation.None) {
			animIdUsed += "_" + Pawn.attackOrientationStrings[(int)attackOrientation];
		}

		if(ordinalPosition > 0) {
			animIdUsed += "_" + ordinalPosition.ToString("00");
		}

		if (attackInput == Pawn.AttackInput.TeamCombo) {
			animIdUsed += "_" + animIdNumberUsed.ToString("00");
		}else if(animIdRandomRange > 0) {
			// Integer Random.Range excludes its maximum, so this yields 1 to animIdRandomRange
			// inclusive.
			animIdNumberUsed = UnityEngine.Random.Range(1, animIdRandomRange + 1);
			animIdUsed += "_" + animIdNumberUsed.ToString("00");
		}
	}

	/// <summary>
	/// Unlike ProcessAnimIdUsed, this drops orientation and ordinal suffixes and uses the given
	/// index as the variant number; with no random range the index is ignored.
	/// </summary>
	public void SetAnimIdWithIndex(int index) {
		if(animIdRandomRange > 0) {
			animIdUsed = animId + "_" + index.ToString("00");
		}else {
			animIdUsed = animId;
		}
	}

	/// <summary>
	/// Returns 0 when the attack has no variants, otherwise a variant number from 1 to
	/// animIdRandomRange.
	/// </summary>
	public int GetRandomRangeIndex() {
		int index = 0;
		if(animIdRandomRange > 0) {
			index = UnityEngine.Random.Range(1, (animIdRandomRange + 1));
		}
		return index;
	}

	/// <summary>
	/// E.g. animId "kick" with range 3 yields kick_01, kick_02 and kick_03; range 0 yields just
	/// kick.
	/// </summary>
	public void GetAnimIdList(out List<string> animIdList) {
		animIdList = new List<string>();

		if(animIdRandomRange == 0) {
			animIdList.Add(animId);
		}else {
			for(int i=1;i<= animIdRandomRange;i++) {
				string newAnimId = animId + "_" + i.ToString("00");
				animIdList.Add(newAnimId);
			}
		}
	}

	public void GetAnimIdListForTeamComboIndex (out List<string> animIdList, int teamComboIndex) {
		animIdList = new List<string>();

		string newAnimId = animId + "_" + teamComboIndex.ToString("00");
		animIdList.Add(newAnimId);

	}

	/// <summary>
	/// Lets callers write if(attackInfo) as a null check.
	/// </summary>
	public static implicit operator bool (AttackInfo attackInfo) {
		return (attackInfo != null) ? true : false;
	}
}
