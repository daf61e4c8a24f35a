/*
 * Counts a UILabel toward a target number. Setting value stores the target and enables the
 * component. Each Update then moves a tenth of the remaining gap and disables the component again
 * once it reaches the target.
 */
using UnityEngine;

public class NumLabel : MonoBehaviour
{

    UILabel label;
    int toValue = 0;
    int currentValue = 0;
    public int value
    {
        set
        {
            toValue = value;
            this.enabled = true;
        }
    }
	// Use this for initialization
	void Start () 
    {
        label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
        if (currentValue == toValue) 
        {
            this.enabled = false;
            return;
        }
        // Starting from 0, the count jumps straight to the target; 0 to 500 shows 500 at once.
        if (currentValue == 0)
        {
            currentValue = toValue;

        }
        // Example from 100 to 200: steps of 10, then 9, then 8 give 110, 119 and 127. Once the gap
        // drops below 10, the step is under 1 and the value snaps to the target.
        float step = (toValue - currentValue) / 10f;
        if (Mathf.Abs(step) < 1)
        {
            currentValue = toValue;

        }
        else
        {
            currentValue += (int)step;
        }
        label.text = currentValue.ToString();
	}
}
