// Stands in for the guide highlight masks: each keeps the image it highlights; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public class RectGuidanceController : MonoBehaviour
{
    public Image Target { get; set; }
}

public class RoundRectGuidanceController : MonoBehaviour
{
    public Image Target { get; set; }
}
