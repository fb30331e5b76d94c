/*
 * Tags a GameObject with the SimpleObjectPool that spawned it, so ReturnObject can recognise its
 * own instances.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour 
{
    public SimpleObjectPool pool;  
}
