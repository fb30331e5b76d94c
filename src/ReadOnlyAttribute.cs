using UnityEngine;

/// <summary>
/// Shows as read only field in editor
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
