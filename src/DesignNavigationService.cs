/*
 * Unity component whose constructor, Start and Update hold no code, so attaching it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BMG;

public class DesignNavigationService : MonoBehaviour
{
    public DesignNavigationService()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
