using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;
    private Stack<GameObject> inactiveInstances = new Stack<GameObject>(); // This stores a list of currently inactive instances ready for use.

    // This GetObject function can be used to instantiate a new instance or reactivate one from our stack. When we're finished with the GameObject, we can call the ReturnObject function below to deactivate and return the GameObject to our list.
    public GameObject GetObject()
    {
        GameObject spawnedGameObject;
        // If we have inactive instance waiting in our stack, grab the first one and set it to active in the Hierarchy. This means it will re-appear in the scene view,
        if (inactiveInstances.Count > 0)
        {
            spawnedGameObject = inactiveInstances.Pop();
        }
        else // Otherwise create a new instance
        {
            spawnedGameObject = Instantiate(prefab);
            PooledObject pool = spawnedGameObject.AddComponent<PooledObject>();
            pool.pool = this;
        }
        spawnedGameObject.SetActive(true);
        return spawnedGameObject;
    }

    public void ReturnObject(GameObject toReturn)
    {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();

        if (pooledObject != null && pooledObject.pool == this)
        {
            // Set the instance to inactive so it will disappear from the scene, and put it back in our stack ready for reuse later.
            toReturn.SetActive(false);
            inactiveInstances.Push(toReturn);
        }
        else
        {
            Destroy(toReturn);
        }
    }
}
