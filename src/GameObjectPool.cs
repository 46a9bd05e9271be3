/*
 * Keeps inactive instances of prefabs, with one list per entry, and matches instances to entries
 * by GameObject.name against the prefab's name. Start prebuilds each entry's count of instances
 * under a new container parented like this object. Get takes an instance out, unparents it and
 * activates it. Pool deactivates an instance and files it back under the container.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Freedom/Components/GameObjectPool")]
public class GameObjectPool : MonoBehaviour {

    [System.Serializable]
    public class GameObjectPoolEntry {
        [SerializeField]
        public GameObject prefab = null;

        [SerializeField]
        public int count = 1;

        [SerializeField]
        public int probability = 1;
    }

    [SerializeField]
    public GameObjectPoolEntry[] entries;

    [HideInInspector]
    [SerializeField]
    public List<GameObject>[] pool;

    [SerializeField]
    [HideInInspector]
    protected GameObject containerObject = null;

    private void OnEnable() {

    }
	
    // Use this for initialization
    void Start()
    {
        // Builds the pool only once. If Pool ran before Start, its lazy setup has already set the
        // container, and no instances are prebuilt.
        if (containerObject == null)
        {
            containerObject = new GameObject("GameObjectPool");
            containerObject.transform.parent = transform.parent;

            pool = new List<GameObject>[entries.Length];

            for (int i = 0; i < entries.Length; i++)
            {
                GameObjectPoolEntry entry = entries[i];
                pool[i] = new List<GameObject>();

                for (int j = 0; j < entry.count; j++)
                {
                    GameObject go = Instantiate(entry.prefab) as GameObject;
                    // Instantiate appends "(Clone)" to the name. Resetting it to the prefab name
                    // lets Pool and Get match the instance.
                    go.name = entry.prefab.name;
                    Pool(go);
                }
            }
        }
    }


    public GameObject Get(string objectType, bool onlyPooled = true)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            GameObject prefab = entries[i].prefab;
            // Skips entries with no prefab. The first entry whose prefab name matches and that
            // still holds instances supplies the object.
            if (prefab == null || prefab.name != objectType) continue;

            if (pool[i].Count > 0)
            {
                
                // Takes the oldest pooled instance from the front of the list.
                GameObject result = pool[i][0];

                // Remove from pool
                pool[i].RemoveAt(0);

                // Update Parent
                result.transform.parent = null;

                // Activate it
                result.SetActiveRecursively(true);

                return result;
            }
            else
            {
                Debug.LogWarning("Prefab pooled '" + prefab.name + "' with 0 entries!");
                // With onlyPooled true, the loop moves on to later entries. If none of them can
                // supply an instance, Get returns null after a second warning.
                if (!onlyPooled)
                {
                    GameObject extra = Instantiate(entries[i].prefab) as GameObject;
                    // Named like the pooled ones, so Pool takes it back.
                    extra.name = prefab.name;
                    return extra;
                }
            }
        }
        
        // Reached when no entry has that name, or when every matching entry is empty and
        // onlyPooled is true.
        Debug.LogWarning("No '" + objectType + "' available in the pool.");
        
        return null;
    }

    public void Pool(GameObject go)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].prefab.name != go.name) continue;

            // Deactivate it
            go.SetActiveRecursively(false);

            // Lazy setup for Pool calls made before Start. It uses this object as the container
            // and creates empty lists.
            if (containerObject == null)
            {
                containerObject = this.gameObject;

                pool = new List<GameObject>[entries.Length];

                for (int j = 0; j < entries.Length; j++)
                {
                    pool[j] = new List<GameObject>();
                }
            }

            // Add it as children
            go.transform.parent = containerObject.transform;

            // Add it to pool
            pool[i].Add(go);
            return;
        }

        // An object with an unknown name stays active and keeps its parent.
        Debug.LogWarning("Unrecognized object '" + go.name + "'");
    }

}
