using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class EndGameQuickPingController : UIController
{
    public GameObject quickPing;
    public TextMeshProUGUI plusLabelText;
    public float secondsToWait;

    // Start is called before the first frame update
    void Start()
    {

    }

    void OnEnable()
    {
        GameObject plusLabel = plusLabelText.gameObject;

        quickPing.SetActive(false); // Disable the quick ping
        plusLabel.GetComponent<CanvasRenderer>().SetAlpha(0.01f); // Set the plusLabel to near-zero alpha
        StartCoroutine(StartAnimation());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator StartAnimation () {
        yield return new WaitForSeconds(secondsToWait);
        Animate();
    }

    void Animate () {
        quickPing.SetActive(true);
        plusLabelText.CrossFadeAlpha(1f, 1f, true);
    }
}
