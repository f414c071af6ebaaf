/*
 * Draws a stat bar by scaling its filling image horizontally to the value's percentage of its
 * starting x scale. Increases are capped at 100 and decreases floored at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateBarController : MonoBehaviour {

    public int initialValue;
    private int actualValue;
    private float totalWidth;

    public Image filling;
    private float initialX;
    private float initialY;

    // Use this for initialization
    void Start () {
        actualValue = initialValue;
        initialX = filling.rectTransform.localScale.x;
        initialY = filling.rectTransform.localScale.y;
        // Example: a starting x scale of 2 and a value of 40 give 2 * 40 / 100 = 0.8, and the
        // float product keeps the fraction. initialValue is not clamped here. Start must run
        // before the other methods, since initialX is read here.
        filling.rectTransform.localScale = new Vector2(initialX * actualValue / 100, initialY);
    }

    public void IncreaseValue(int value)
    {
        Debug.Log("increasing value by " + value + ". Initial value " + actualValue + ", new value " + (actualValue + value));
        actualValue = actualValue + value;
        if (actualValue >= 100)
        {
            actualValue = 100;
        }
        Debug.Log("Actual Value " + actualValue);
        filling.rectTransform.localScale = new Vector2(initialX * actualValue / 100, initialY);
    }

    public void DecreaseValue(int value)
    {
        actualValue = actualValue - value;
        if (actualValue <= 0)
        {
            actualValue = 0;
        }
        filling.rectTransform.localScale = new Vector2(initialX * actualValue / 100, initialY);
    }
}
