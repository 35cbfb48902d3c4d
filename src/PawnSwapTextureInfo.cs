using System.Collections.Generic;

/// <summary>
/// The texture swaps of one pawn, in the order of the settings file.
/// </summary>
public class PawnSwapTextureInfo
{
	public List<SwapTextureInfo> swapTextureList { get; set; }

	public PawnSwapTextureInfo()
	{
		swapTextureList = new List<SwapTextureInfo>();
	}
}
