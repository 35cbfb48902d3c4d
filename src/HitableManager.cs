/*
 * Keeps the list of active hitables from activate and deactivate events and picks random valid
 * targets from it. OnHitableDeactivate only queues a removal, and the next Update applies it, so
 * hitableList keeps a deactivated hitable until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitableManager : MonoBehaviour
{
    private static HitableManager instance;
	public static HitableManager GetInstance()
	{
		return instance;
	}

    public List<Hitable> hitableList { get; set; }
    public List<Hitable> hitableToRemove { get; set; }

	void Awake()
	{
		instance = this;
        hitableList = new List<Hitable>();
        hitableToRemove = new List<Hitable>();

        GameEventManager.OnHitableActivate += OnHitableActivate;
        GameEventManager.OnHitableDeactivate += OnHitableDeactivate;
    }

	// Use this for initialization
	void Start () {
	
	}

    public void OnDestroy()
    {
        GameEventManager.OnHitableActivate -= OnHitableActivate;
        GameEventManager.OnHitableDeactivate -= OnHitableDeactivate;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (hitableToRemove.Count > 0)
        {
            foreach(Hitable hitable in hitableToRemove)
            {
                hitableList.Remove(hitable);
            }

            hitableToRemove.Clear();
        }
	}

    public void OnHitableActivate(Hitable hitable)
    {
        // Reactivating a hitable cancels a removal queued in the same frame, and the Contains
        // check keeps each hitable listed once.
        hitableToRemove.Remove(hitable);

        if (!hitableList.Contains(hitable))
        {
            hitableList.Add(hitable);
        }
    }

    public void OnHitableDeactivate(Hitable hitable)
    {
        if (hitableList.Contains(hitable))
        {
            hitableToRemove.Add(hitable);
        }
    }

    /// <summary>
    /// Makes up to 10 random picks and returns the first that CanBeDirectTarget accepts; it can
    /// return null even when a valid target exists, and it returns null on an empty list.
    /// </summary>
    public Hitable GetRandomHitable()
    {
        Hitable res = null;

        Hitable hitable = null;
        Pawn pawnPlayer = PawnManager.GetInstance().GetPlayerPawn();

        if (hitableList.Count > 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                int nIndex = Random.Range(0, hitableList.Count);
                hitable = hitableList[nIndex];

                if (hitable != null)
                {
                    if (hitable.CanBeDirectTarget(pawnPlayer, false))
                    {
                        res = hitable;
                        break;
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Makes up to 10 calls to GetRandomHitable looking for one left of position; if none is found,
    /// the last pick is returned, which may be on the wrong side or null.
    /// </summary>
    public Hitable GetRandomHitableLeft(Vector3 position)
    {
        Hitable res = null;

        for (int i = 0; i < 10; ++i)
        {
            res = GetRandomHitable();
            if (res)
            {
                if (res.transform.position.x < position.x)
                {
                    break;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Mirror of GetRandomHitableLeft for targets right of position, with the same fallback to the
    /// last pick.
    /// </summary>
    public Hitable GetRandomHitableRight(Vector3 position)
    {
        Hitable res = null;

        for (int i = 0; i < 10; ++i)
        {
            res = GetRandomHitable();
            if (res)
            {
                if (res.transform.position.x > position.x)
                {
                    break;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Counts Breakable hitables with HP left, including any still waiting in the removal queue.
    /// </summary>
    public int GetRemainingBreakableCount()
    {
        int cnt = 0;
        for (int i = 0; i < hitableList.Count; ++i)
        {
            if(hitableList[i].type == Hitable.Type.Breakable &&
            hitableList[i].hp > 0){
                cnt++;
            }
        }
        return cnt;
    }

}
