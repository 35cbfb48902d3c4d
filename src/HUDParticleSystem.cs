/*
 * A small pool of sprite particles. HUDParticlesSystem collects its child elements in Start, and
 * Launch fires them in list order, simultaneousParticles per frame, until each has fired once.
 * Each element flies with a random initial speed under constant gravity, grows in and fades out
 * over lifeTime, then hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUDParticleElement : MonoBehaviour
{
	private UISprite sprite;
	private float lifeTimer = -1;
	
	private Vector2 celerity;
	private HUDParticlesSystem system;
	
	public void Init(HUDParticlesSystem _system)
	{
		system = _system;
		sprite = GetComponent<UISprite>();
		Hide();
	}
	
	public void Launch()
	{
		NGUITools.SetActive(gameObject, true);
		
		// Starts nearly zero in size; scale ramps up to 2 over the first quarter of lifeTime.
		transform.localScale = Vector3.one*0.000001f;
		transform.localPosition = Vector3.zero;
		sprite.alpha = 1;
		
		celerity = new Vector2(UnityEngine.Random.Range(system.xRange.x, system.xRange.y), UnityEngine.Random.Range(system.yRange.x, system.yRange.y));
		
		lifeTimer = system.lifeTime;
	}
	
	private void Update()
	{
		if (lifeTimer >= 0)
		{
			float dt = Time.deltaTime;
			
			lifeTimer -= dt;
			// Clamped at 0, so the last frame is evaluated at the end of life and then reaches the
			// hide branch.
			lifeTimer = Mathf.Max(lifeTimer, 0);
			
			// Ballistic step v*dt + g*dt²/2, multiplied by 600 into local units.
			transform.localPosition = new Vector3(transform.localPosition.x + 600*(celerity.x*dt + system.gravity.x*dt*dt/2f),
			                                      transform.localPosition.y + 600*(celerity.y*dt + system.gravity.y*dt*dt/2f),
			                                      0);
			celerity = new Vector2(celerity.x + system.gravity.x*dt, celerity.y + system.gravity.y*dt);
			
			transform.localScale = 2*Vector3.one*Mathf.Min(1, (system.lifeTime - lifeTimer)/(system.lifeTime/4f));
			// Alpha stays at 1 until the last eighth of lifeTime, then falls linearly to 0.
			sprite.alpha = Mathf.Min(1, 8*lifeTimer/system.lifeTime);
			
			if (lifeTimer <= 0)
			{
				lifeTimer = -1;
				Hide();
			}
		}
	}
	
	private void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}

public class HUDParticlesSystem : MonoBehaviour
{
	private List<HUDParticleElement> particlesList;
	/// <summary>
	/// -1 means idle; any other value is the index of the next element to fire.
	/// </summary>
	private int currentParticle = -1;

	public float lifeTime = 0.3f;
	public Vector2 gravity = new Vector2(0, -14.81f);
	
	public Vector2 xRange = new Vector2(-2, 2);
	public Vector2 yRange = new Vector2(0.2f, 1);

	public int simultaneousParticles = 1;
	
	private void Start()
	{
		particlesList = new List<HUDParticleElement>(GetComponentsInChildren<HUDParticleElement>());
		
		foreach(HUDParticleElement particle in particlesList)
			particle.Init(this);
	}
	
	public void Launch()
	{
		currentParticle = 0;
	}
	
	private void Update()
	{
		for (int i = 0; i < simultaneousParticles; ++i)
		{
			if(currentParticle >= 0)
			{
				particlesList[currentParticle].Launch();
				currentParticle++;
				if(currentParticle >= particlesList.Count)
					currentParticle = -1;
			}
		}
	}
}
