/*
 * A home view that only waits for service initialization on start.
 */
using UnityEngine;
using System.Collections;
using TMPro;


public class StatisticsViewController : HomeViewController 
{
	IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }
}
