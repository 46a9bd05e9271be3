/*
 * Helpers for the scene tree: creating a named object whose name is not yet used, removing child
 * objects, and checking the tag of an object's root.
 */
using System.Collections.Generic;

using Object = UnityEngine.Object;
using UnityEngine;

public static class GameObjectHelper
{    
    public static GameObject CreateGameObjectInScene( string name,
                                                      Transform parent = null,
                                                      string format = "" )
    {
        int index = 0;                          
        // With a format, the first name tried is name_ plus 0 formatted, for example Enemy_00 for
        // format 00. The count then rises until GameObject.Find returns nothing.
        string finalName = (format!=string.Empty) ? name+"_"+index.ToString(format) : name;
        if (format!=string.Empty)
        {
            while ( GameObject.Find( finalName ) != null )
            {
                finalName = name+"_"+(++index).ToString(format);
            }
        }
        else
        {
            while ( GameObject.Find( finalName ) != null )
            {
                // Without a format, the bare name is tried first, then name0, name1 and so on,
                // with no underscore.
                finalName = name + (index++);
            }
        }
        GameObject go = new GameObject( finalName );
        if (parent != null)
        {
            go.transform.parent = parent;
        }

        // The local transform is reset after parenting, so the new object sits at the parent's
        // origin with no rotation and unit scale.
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale    = Vector3.one;

        return go;
    }
    
    public static void  DestroyAllChilds(GameObject go, bool immediate = false)
    {
        // Children are gathered before any is destroyed, so the loop over the transform does not
        // change while it runs.
        List<GameObject> deathRow = new List<GameObject>();
        foreach (Transform child in go.transform)
        {
            deathRow.Add(child.gameObject);
        }

        // Inside the editor, in play mode too, objects are always destroyed at once. Destroy
        // cannot be used outside play mode.
        if (Application.isEditor)
        {
            // Editor
            immediate = true;
        }

        if (immediate)
        {
            deathRow.ForEach(child=>Object.DestroyImmediate(child));
        }
        else
        {
            deathRow.ForEach(child=>Object.Destroy(child));
        }
    }

    public static void  DestroyAllChildsWith<T>(GameObject go, bool immediate = false) where T : MonoBehaviour 
    {
        List<GameObject> deathRow = new List<GameObject>();
        foreach (Transform child in go.transform)
        {
            // Only direct children are checked, and only those with a component of type T are
            // removed. The same editor rule applies.
            if (child.GetComponent<T>() != null)
            {
                deathRow.Add(child.gameObject);
            }
        }

        if (Application.isEditor)
        {
            // Editor
            immediate = true;
        }

        if (immediate)
        {
            deathRow.ForEach(child=>Object.DestroyImmediate(child));
        }
        else
        {
            deathRow.ForEach(child=>Object.Destroy(child));
        }
    }
    
    public static bool FindTagInRootParent(GameObject go, string tag)
    {
        GameObject cur = go;
        
        // Walks up to the top of the hierarchy. An object with no parent is compared with its own
        // tag.
        while( cur.transform.parent != null)
        {
            cur = cur.transform.parent.gameObject;
        }
        
        return cur.tag == tag;
    }
}
