/*
 * Displays a trophy sprite loaded from a named atlas prefab under Resources at half its native
 * size. After Launch, Update moves it along a ballistic arc each frame until it falls below y
 * −2000.
 */
using UnityEngine;

public class TrophieSprite : MonoBehaviour 
{
	bool isFlying = false;
	public Vector2 celerity = new Vector2(2f, 4f);

	public void Init(string spriteName, string atlasName)
	{
		UISprite sprite = GetComponentInChildren<UISprite>();
		object obj = Resources.Load(atlasName, typeof(GameObject));
		sprite.atlas = ((GameObject)obj).GetComponent<UIAtlas>();
		sprite.spriteName = spriteName;
		sprite.pivot = UIWidget.Pivot.Bottom;
		sprite.MakePixelPerfect();
		// Half of the native pixel size.
		sprite.transform.localScale = sprite.transform.localScale * 0.5f;
	}

	public Vector3 GetSize()
	{
		return GetComponentInChildren<UISprite>().transform.localScale;
	}

	public float GetHeight()
	{
		return GetComponentInChildren<UISprite>().transform.localScale.y;
	}

	public void SetToTopGUILayer()
	{
		int layer = LayerMask.NameToLayer("TopGUI");
		gameObject.layer = layer;
		GetComponentInChildren<UISprite>().gameObject.layer = layer;
	}
	
	public void Launch()
	{
		isFlying = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(isFlying)
		{
			// Per frame, x += 600·vx·dt and y += 600·(vy·dt + g·dt²/2), then vy += g·dt. For
			// example, with vy = 4 and dt = 0.02, y rises by about 46.8.
			float g = -9.81f;
			float dt = Time.deltaTime;
			
			this.transform.localPosition = new Vector3(
				this.transform.localPosition.x + 600*(celerity.x*dt),
				this.transform.localPosition.y + 600*(celerity.y*dt+g*dt*dt/2),
				0
				);
			celerity = new Vector2(celerity.x, celerity.y + g*dt);
			
			//end of trip
			if(this.transform.localPosition.y<-2000)
				isFlying = false;
		}
	}
}
