/*
 * Holds a team combo move's input intervals in a list created empty by the constructor, so entries
 * can be added right away.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamComboAttackMoveInfo {
	public List<TeamComboInputInterval> inputIntervalList;

	public TeamComboAttackMoveInfo() {
		inputIntervalList = new List<TeamComboInputInterval>();
	}
}
