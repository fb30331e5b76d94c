/*
 * Component holding a category name label; its Start and Update methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class CategoryButtonController : MonoBehaviour
{
    public TextMeshProUGUI NameLabel;

    void Start()
    {
    }

    void Update()
    {
    }
}
