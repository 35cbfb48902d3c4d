public class CheatCodesButton : UnityEngine.MonoBehaviour
{
/// <summary>
/// Start this instance.
/// </summary>       
private void Start() 
{
    // Without test codes the button removes itself on its first frame, so it never appears.
    if (!Tweakables.activeCheatCodes)
		NGUITools.Destroy(gameObject);
}
}
