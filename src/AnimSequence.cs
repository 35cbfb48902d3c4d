/*
 * Wraps a list of AnimInfo entries; the parameterless constructor leaves the list null until it is
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimSequence {

	public AnimSequence( ) {}

	public AnimSequence( List<AnimInfo> animPairList_ ) {
		animPairList = animPairList_;
	}

	public List<AnimInfo> animPairList { get; set; }

}
