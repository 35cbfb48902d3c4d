/*
 * Replaces the button's look with a downloaded picture, or hides the button when JsonDownloader
 * says not to show it. Start and Update run the same check, so a picture that arrives later is
 * picked up; updated stops the polling once either outcome has happened.
 */
using UnityEngine;

public class MenuMainSeeTheMovieButton : MonoBehaviour {

	private bool updated;
	// Use this for initialization
	void Start () {
		if (!JsonDownloader.instance.showSeeTheMoviePicture)
		{
			NGUITools.SetActive(this.gameObject, false);
			updated = true;
		}
		else if(JsonDownloader.instance.seeTheMoviePicture != null)
		{
			UseJsonDownloaderTexture();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!updated)
		{
			if (!JsonDownloader.instance.showSeeTheMoviePicture) 
			{
				NGUITools.SetActive(this.gameObject, false);
				updated = true;
			}	
			else if(JsonDownloader.instance.seeTheMoviePicture != null)
			{
				UseJsonDownloaderTexture();
			}
		}
	}
	
	private void UseJsonDownloaderTexture()
	{
		var seeTheMovieTex = NGUITools.AddWidget<UITexture>(this.gameObject);
		seeTheMovieTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		seeTheMovieTex.material.mainTexture = JsonDownloader.instance.seeTheMoviePicture;
		seeTheMovieTex.MakePixelPerfect();
		seeTheMovieTex.pivot = UIWidget.Pivot.BottomRight;
		seeTheMovieTex.transform.localPosition = Vector3.zero;
		BoxCollider buttonCollider = this.GetComponent<BoxCollider>();
		buttonCollider.size = new Vector3(seeTheMovieTex.localSize.x,seeTheMovieTex.localSize.y);
		// With a bottom-right pivot the texture extends left and up from the origin, so the
		// collider is centred at (-width/2, height/2): a 200 by 100 picture gives a 200 by 100
		// collider centred at (-100, 50).
		buttonCollider.center = new Vector3(-seeTheMovieTex.localSize.x / 2 ,seeTheMovieTex.localSize.y / 2, buttonCollider.center.z);
		
		UISprite textBorder = this.GetComponentInChildren<UISprite>();
		if(textBorder != null)
		{
			NGUITools.SetActive(textBorder.gameObject, false);
		}
		
		updated = true;
	}
}
