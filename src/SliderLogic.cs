/*
 * Writes a slider value as a truncated percentage, so 0.756 gives "75%".
 */
using UnityEngine;

public class SliderLogic : MonoBehaviour
{
	public UILabel label;
	
	public void Awake()
	{
	}
	
	private void OnSliderChange(float p_value)
	{
		if (label != null)
			label.text = ((int)(p_value * 100)).ToString() + '%';
	}
}
