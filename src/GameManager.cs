/*
 * Static helpers shared by the turrets; Start and Update are empty. getMax drives IceTurret's slow
 * stacking, and FindHideChildGameObject finds a Turret's rotating head.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	void Start () {

    }

    // Update is called once per frame
    void Update () {
		
	}

    public static float getMax(List<float> arr) {
        // Because max starts at 0, an empty or all-negative list returns 0; {1, 2.5} returns 2.5.
        float max = 0;
        foreach (float item in arr)
        {
            if (item>max)
            {
                max = item;
            }
        }
        return max;
    }

    /// <summary>
    /// Depth-first search by name that includes the parent itself. It returns the first match in
    /// child order, or null. Since it walks the transform's children, inactive children are
    /// searched too.
    /// </summary>
    public static GameObject FindHideChildGameObject(GameObject parent, string childName)
    {
        if (parent.name == childName)
        {
            return parent;
        }
        if (parent.transform.childCount < 1)
        {
            return null;
        }
        else
        {
            GameObject go = null;
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                GameObject targetGameObject = parent.transform.GetChild(i).gameObject;
                go = FindHideChildGameObject(targetGameObject, childName);
                if (go != null)
                {
                    break;
                }
            }
            return go;
        }
    }
}
