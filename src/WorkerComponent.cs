/*
 * Calls the UpdateFunc callback once per frame, doing nothing while it is null.
 */
using UnityEngine;

public class WorkerComponent : MonoBehaviour
{
	public System.Action UpdateFunc;

	void Start()
	{
	}

	void Update() 
	{
		if (UpdateFunc != null) 
		{
			UpdateFunc();
		} 
	}
}
