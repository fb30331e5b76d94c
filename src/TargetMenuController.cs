/*
 * Holds the SwingOutCurve animation curve, editable in the inspector; its Start and Update bodies
 * are empty.
 */
using RSG;
using UnityEngine;

public class TargetMenuController : MonoBehaviour
{
    

    public AnimationCurve SwingOutCurve;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
