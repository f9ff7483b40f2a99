// Stand-in for the NGUI UIPopupList (NGUI 2): a drop-down list of texts and the one chosen; a change
// of the chosen text sends functionName with it to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    private string selection;

    public string value
    {
        get { return selection; }
        set
        {
            if (selection != value)
            {
                selection = value;
                if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                {
                    eventReceiver.SendMessage(functionName, selection, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
