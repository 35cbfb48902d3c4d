/// <summary>
/// One texture swap: the sprite searchTexture of atlas searchAtlas is to be shown as replaceTexture
/// of atlas replaceAtlas.
/// </summary>
public class SwapTextureInfo
{
	public string searchAtlas { get; set; }
	public string searchTexture { get; set; }
	public string replaceAtlas { get; set; }
	public string replaceTexture { get; set; }

	public SwapTextureInfo(string searchAtlas_, string searchTexture_, string replaceAtlas_, string replaceTexture_)
	{
		searchAtlas = searchAtlas_;
		searchTexture = searchTexture_;
		replaceAtlas = replaceAtlas_;
		replaceTexture = replaceTexture_;
	}
}
