// Stand-in for the NGUI UIButton: a clickable widget (clicks come as messages, see
// UIEventListener).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
