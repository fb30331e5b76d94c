/*
 * Pairs a hypnotist option's numeric value with its display label, and specializes the generic
 * list controller for that pair.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HypnotistChoice
{
    public int Value;
    public string Label;

    public HypnotistChoice(int value, string label)
    {
        Value = value;
        Label = label;
    }
}

public class HypnotistChoiceListController : SimpleListController<HypnotistChoice>
{
}
