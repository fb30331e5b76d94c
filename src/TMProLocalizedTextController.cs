/*
 * Writes a given string into the TextMeshProUGUI component that RequireComponent guarantees,
 * through its SetText method.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TMProLocalizedTextController : BaseLocalizedTextController {
  public override void SetText(string text) {
    var nativeTextComponent = GetComponent<TextMeshProUGUI>();
    nativeTextComponent.SetText(text);
  }
}
