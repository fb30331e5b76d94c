/*
 * Writes a given string into the Text component that RequireComponent guarantees is on this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NativeLocalizedTextController : BaseLocalizedTextController {
  public override void SetText(string text) {
    var nativeTextComponent = GetComponent<Text>();
    nativeTextComponent.text = text;
  }
}
