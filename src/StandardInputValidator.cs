using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(TMP_InputField))]
public class StandardInputValidator : UIController
{
    public TextMeshProUGUI validationResultTextDisplay = null;

    public bool UseLocalized = false;
    public bool UpperCaseOnly = false;
    public bool AllowConsecutiveUpperCase = false;
    public bool AllowDigits = false;
    public bool AllowSpaces = false;
    public bool AllowLeadingSpaces = false;
    public bool AllowDoubleSpaces = false;
    public bool AllowDots = false;

    private TMP_InputField input;
    private string charactersAllowed;


    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        charactersAllowed = GlobalServiceLocator.LocalizationService.GetValidInputCharacters(!UseLocalized, UpperCaseOnly);

        if (validationResultTextDisplay != null)
        {
            validationResultTextDisplay.gameObject.SetActive(false);
        }
    }

	void Awake()
	{
        input = this.GetComponent<TMP_InputField>();
	    if (input != null)
	    {
            input.onValidateInput += HandleOnValidateInput;
            input.onValueChanged.AddListener((text) => { HandleOnValueChanged(input.text); });
	    }
	}

    void OnDestroy()
    {
        this.StopAllCoroutines();
        input.onValidateInput -= HandleOnValidateInput;
        input.onValueChanged.RemoveAllListeners();
    }

    //Handles one-by-one entry of characters
    public char HandleOnValidateInput(string text, int pos, char ch)
    {
        ResetValidationResultText();

        if (UpperCaseOnly && !Char.IsUpper(ch))
        {
            ch = ch.ToString().ToUpper().ToCharArray()[0];
        }

        // CHECKS IF ANY SPACE IS TO BE ADDED
        if (ch == ' ')
        {
            // Add no spaces if they are not allowed at all
            if (!AllowSpaces)
            {
                BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_SPACE"));
                return (char)0;
            }

            if (!AllowLeadingSpaces && pos == 0)
            {
                BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_LEADING_SPACE"));
                return (char)0;
            }
            else if (!AllowDoubleSpaces && text.Length > 1)
            {// Add no double spaces if they are not allowed (this check needs to occure only if the text has at least a length of two chars)
                if (pos == text.Length - 1)
                {
                    // We know the char will be added to the end, so check if its preceeded by a space
                    if (text.EndsWith(" ", StringComparison.InvariantCultureIgnoreCase))
                    {
                        BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_DBL_SPACE"));
                        return (char)0;
                    }
                }
                else if (pos > 0)
                {
                    //We are not writing the char at the end, so cross check if we are introducing a double space
                    if (text[pos - 1] == ' ')
                    {
                        BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_DBL_SPACE"));
                        return (char)0;
                    }
                    else if (pos < text.Length - 1 && text[pos] == ' ')
                    {
                        BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_DBL_SPACE"));
                        return (char)0;
                    }
                }
            }
        }

        //CHECK UPPERCASE CHAR TO ADD
        // Add no consecutive upper case letter if they are not allowed (this check needs to occure only if the text has at least a length of two chars)
        if (!UpperCaseOnly && !AllowConsecutiveUpperCase && char.IsUpper(ch) && text.Length > 1)
        {
            if (pos > 0 && char.IsUpper(text[pos - 1]))
            {
                BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_CONSEC_UCASE"));
                return ch.ToString().ToLower().ToCharArray()[0];
            }
            // We are not writing the char at the end, so cross check if we are introducing consecutive upper case letters
            else if (pos < text.Length - 1 && char.IsUpper(text[pos]))
            {
                BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_CONSEC_UCASE"));
                return ch.ToString().ToLower().ToCharArray()[0];
            }
        }

        // CHECK IF THE CHAR TO ADD IS PERMITTED TO BE WRITTEN
        var charactersRegex = charactersAllowed;
        if (AllowSpaces)
        {
            charactersRegex += " ";
        }
        if (AllowDigits)
        {
            charactersRegex += "0-9";
        }
        if (AllowDots)
        {
            charactersRegex += ".";
        }
        var re = string.Format("[{0}]", charactersRegex);
        var match = Regex.Match(ch.ToString(), re);
        if (!match.Success)
        {
            BeepAndDisplayValidationResultText(l10n("GUI_INPUT_VALIDATION_INVALID_CHARACTER"));
        }
        return match.Success ? ch : (char)0;
    }

    //Checks the whole text at once, matching any collection of conditions we might like to define
    public void HandleOnValueChanged(string text)
    {
        // This function seems to be called before the input value is properly updated if the last character was deleted.
        // We will just skip the first call.
        if (text != input.text)
        {
            return;
        }

        string validationResult = string.Empty;

        if (input != null && text.Length > 0)
        {
            bool beep = false;
            // Check for double spaces (fix if we prohibit consecutive ones)
            if (AllowSpaces && !AllowDoubleSpaces)
            {
                if (text.Contains("  "))
                {
                    validationResult = BuildValidationResultString(validationResult, l10n("GUI_INPUT_VALIDATION_DBL_SPACE"));
                }
                while (text.Contains("  "))
                {
                    text = text.Replace("  ", " ");
                    beep = true;
                }
            }

            if (AllowSpaces && !AllowLeadingSpaces && text.Length > 0 && text[0] == ' ')
            {
                text = text.Substring(1);
                beep = true;
                validationResult = BuildValidationResultString(validationResult, l10n("GUI_INPUT_VALIDATION_LEADING_SPACE"));
            }


            // Check for consecutive uppercase and fix
            // This has to be checked at a different level from the char per char validation, as the user may paste a string
            if (!UpperCaseOnly && !AllowConsecutiveUpperCase)
            {
                bool previousWasUpper = false;
                bool alreadyBeep = false;
                int i = 0;
                foreach (var currChar in text.ToCharArray())
                {
                    if (char.IsUpper(currChar))
                    {
                        if (previousWasUpper)
                        {
                            char[] charArray = text.ToCharArray();
                            charArray[i] = currChar.ToString().ToLower().ToCharArray()[0];
                            text = new string(charArray);
                            beep = true;
                            previousWasUpper = false;
                            if (!alreadyBeep)
                            {
                                alreadyBeep = true;
                                validationResult = BuildValidationResultString(validationResult, l10n("GUI_INPUT_VALIDATION_CONSEC_UCASE"));
                            }
                        }
                        else
                        {
                            previousWasUpper = true;
                        }
                    }
                    else
                    {
                        previousWasUpper = false;
                    }
                    ++i;
                }
            }

            if (beep)
            {
                input.text = text;
                BeepAndDisplayValidationResultText(validationResult);
            }
        }
    }

    private string BuildValidationResultString(string existingText, string textToAdd)
    {
        if (textToAdd.Length < 1)
        {
            return existingText;
        }
        else if (existingText.Length < 1)
        {
            return textToAdd;
        }
        else
        {
            return existingText + " " + textToAdd;
        }
    }

    private void BeepAndDisplayValidationResultText(string validationResultText)
    {
        PlaySound("Sound/Common/Error");
        if (validationResultTextDisplay != null)
        {
            validationResultTextDisplay.SetText(validationResultText);
            validationResultTextDisplay.gameObject.SetActive(true);
            StartCoroutine(AutohideValidationResultText());
        }
    }

    private void ResetValidationResultText()
    {
        if (validationResultTextDisplay != null && validationResultTextDisplay.gameObject.activeSelf)
        {
            validationResultTextDisplay.SetText(string.Empty);
            validationResultTextDisplay.gameObject.SetActive(false);
        }
    }

    private IEnumerator AutohideValidationResultText()
    {
        if (validationResultTextDisplay != null && validationResultTextDisplay.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(2.0f);
            if (validationResultTextDisplay.gameObject.activeSelf)
            {
                validationResultTextDisplay.gameObject.SetActive(false);
            }
        }
    }
}
