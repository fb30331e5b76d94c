/*
 * Waits for WaitForServiceInitialization, then asks the StitchedBackground on this object to load
 * the main and secondary backgrounds set in the inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestStitchedBackground : MonoBehaviour
{
    public string main;
    public string secondary;
    
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
        GetComponent<StitchedBackground>().LoadBackground(main, secondary);
    }
}
