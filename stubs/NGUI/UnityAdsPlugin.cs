// Stand-in for the Unity Ads plug-in's component (the ad service); nothing calls it.
using UnityEngine;

public class UnityAdsPlugin : MonoBehaviour
{
}
