using UnityEngine;

/// <summary>
/// Enemies look this type up in their children to detach it before they are pooled.
/// </summary>
public class LightningEffect : MonoBehaviour {
}
