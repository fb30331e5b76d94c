using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class InputDemoController : MonoBehaviour
{
    public TMP_InputField inputField;
    public Button submitButton;

    public void onSubmitButtonClick()
    {
        // limit the user's input to 20 characters
        string message = inputField.text.ToString();
        int length = Mathf.Min(message.Length, 20);
        message = message.Substring(0, length);

        // submit the text to the console (in a real project you would probably
        // do something more sophisticated like submitting a web request)
        Debug.Log("You submitted: " + message);

        // disable the submit button so the user can't overload the system if
        // they click the button multiple times
        submitButton.interactable = false;
    }
}
