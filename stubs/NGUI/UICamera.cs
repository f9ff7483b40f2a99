// Stand-in for the NGUI UICamera: the object that has the UI focus.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject { get; set; }
}
