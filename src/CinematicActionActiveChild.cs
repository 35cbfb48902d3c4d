/*
 * Turns on every descendant object, inactive ones included, when the action executes, then turns
 * them all off again after the action's duration.
 */
using UnityEngine;
using System.Collections;

public class CinematicActionActiveChild : CinematicAction
{
    protected override void ExecuteAction()
    {
        setActiveRecursively(true);
        StartCoroutine(DisableDelayed(duration));
    }

    IEnumerator DisableDelayed(float duration_)
    {
        yield return new WaitForSeconds(duration_);

        setActiveRecursively(false);
    }

    // Activate all children recursively
    void setActiveRecursively( bool active  )
	{
       
        // Passing true also returns inactive children, and the list includes this object's own
        // Transform.
        foreach (Transform child in GetComponentsInChildren<Transform>( true ))
        {
            child.gameObject.SetActive(active);
        }
    }
}
