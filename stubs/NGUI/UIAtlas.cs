// Stand-in for the NGUI UIAtlas: a sprite atlas that can point to a replacement atlas.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement;
}
