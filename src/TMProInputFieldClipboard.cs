/*
 * Holds a TMP_InputField reference on an object that is required to carry one.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_InputField))]
public class TMProInputFieldClipboard : MonoBehaviour {

	public TMP_InputField inputField;

}
