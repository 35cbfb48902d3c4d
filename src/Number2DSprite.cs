/*
 * Displays a whole number of up to two digits with two tk2d sprites, picking each digit's frame by
 * name from numberPrefix plus the digit. SetNumber chooses between a centered single digit and two
 * digits spread by doubleDigitOffset, whose positions are computed once in Awake.
 */
using UnityEngine;

public class Number2DSprite : MonoBehaviour
{
    public tk2dSprite leftDigit;
    public tk2dSprite rightDigit;
    	
	public float doubleDigitOffset;
    public string numberPrefix = "QTE03_";
	
    private Vector3 leftDigitPosition { get; set; }
    private Vector3 rightDigitPosition { get; set; }
    private int number { get; set; }

    void Awake()
    {
        // The offset is read only here, so changing doubleDigitOffset later does not move the
        // digits.
        leftDigitPosition = new Vector3(-doubleDigitOffset, 0, 0);
        rightDigitPosition = new Vector3(doubleDigitOffset, 0, 0);
    }

    public void Hide()
    {
        leftDigit.renderer.enabled = false;
        rightDigit.renderer.enabled = false;
    }

    public void Show()
    {        
        leftDigit.renderer.enabled = true;
        rightDigit.renderer.enabled = true;
    }
    
    private void SetSingleDigit()
    {
        leftDigit.renderer.enabled = false;
        
        rightDigit.renderer.enabled = true;
        rightDigit.transform.localPosition = Vector3.zero;
    }

    private void SetDoubleDigit()
    {
        leftDigit.renderer.enabled = true;
        leftDigit.transform.localPosition = leftDigitPosition;

        rightDigit.renderer.enabled = true;
        rightDigit.transform.localPosition = rightDigitPosition;

    }
    
    private void SetDigit(tk2dSprite sprite, int number)
    {
        // Digit 7 with the default prefix looks up "QTE03_7".
        string spriteName = numberPrefix + number.ToString("0");
        int spriteIndex = sprite.Collection.GetSpriteIdByName(spriteName);
        sprite.spriteId = spriteIndex;
    }

    public void SetNumber(int number_)
    {
        number = number_;
        // Keeps the last two digits: 123 becomes 23, shown as 2 and 3.
        if (number >= 100) { number = number % 100; }

        if (number >= 10)
        {
            SetDoubleDigit();     
            
            // left digit   
            int leftNumber = number / 10;
            SetDigit(leftDigit, leftNumber);

            // right digit
            int rightNumber = number % 10;
            SetDigit(rightDigit, rightNumber);

        }
        else
        {
            // Below ten only the right sprite shows, moved to the center; 7 hides the left digit.
            SetSingleDigit();
                        
            // right digit
            int rightNumber = number;
            SetDigit(rightDigit, rightNumber);
        }
    }
}
