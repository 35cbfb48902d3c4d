/*
 * Spawns at most one breakable prop at this spawner's position. Start removes any children placed
 * under it and, with probability spawnRatio, picks one random non-null prefab from breakbleList;
 * that choice is kept for the spawner's life. Each game restart destroys the current instance and
 * spawns the same prefab again. When HitableManager has no instance yet, spawning is put off to
 * the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakableSpawner : MonoBehaviour {
	
	public GameObject[] breakbleList;
	public float spawnRatio;
	
	private GameObject breakableInstance{ get; set; }
	private bool breakableSpawned{ get; set; }
	private GameObject breakableSpawnedGo{ get; set; }
    private bool delaySpawn { get; set; }
	
	// Use this for initialization
	private void Start () 
	{
		breakableSpawned = false;
		
		for( int i = 0; i < transform.childCount; ++i )
		{
			Transform child = transform.GetChild( i );
			Destroy( child.gameObject );
		}

        delaySpawn = false;
		
		// A spawnRatio of 0.3 spawns in roughly 30% of starts; 0 never spawns.
		if( ( breakbleList.Length > 0 ) && 
            ( Random.Range( 0f, 1f ) < spawnRatio ) )
		{
			breakableSpawnedGo = PickBreakableToSpawn();	
			
			if( breakableSpawnedGo )
			{
				breakableSpawned = true;
				ProcessSpawnBreakable();
			}
		}

		GameEventManager.OnGameRestart += OnGameRestart;
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnGameRestart;
	}
	
	private void OnGameRestart()
	{
		if( breakableInstance )
		{
			Destroy( breakableInstance );
		}
		
		// breakableSpawned stays false when the roll failed, so restarts never spawn anything for
		// this spawner.
		if( breakableSpawned )
		{
			ProcessSpawnBreakable();
		}
	}
	
	private void Update()
	{
        if ( delaySpawn )
        {
            SpawnBreakable();
            delaySpawn = false;
        }
    }

    private void ProcessSpawnBreakable()
    {
        HitableManager hitableManager = HitableManager.GetInstance();
        if ( hitableManager )
        {
            SpawnBreakable();
        }
        else
        {
            // Update then calls SpawnBreakable without checking the manager again.
            delaySpawn = true;
        }
    }
	
	private void SpawnBreakable()
	{
		breakableInstance = (GameObject) Instantiate( breakableSpawnedGo );
		breakableInstance.transform.position = transform.position;
	}
	
	private GameObject PickBreakableToSpawn()
	{
		GameObject result = null;
		// Indices of non-null entries are collected so empty slots are skipped; for [A, null, B]
		// the candidates are 0 and 2, each with equal chance, since the int Random.Range excludes
		// its upper bound.
		List<int> availableBreakables = new List<int>();
		
		for( int i = 0; i < breakbleList.Length; ++i )
		{
			if( breakbleList[i] != null )
			{
				availableBreakables.Add( i );
			}
		}
		
		if( availableBreakables.Count > 0 )
		{
			int idx = Random.Range(  0, availableBreakables.Count );
			int breakableSelectedIdx = availableBreakables[idx];
			result = breakbleList[breakableSelectedIdx];
		}
		
		return result;
	}
}
