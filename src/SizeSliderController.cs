/*
 * Sets up a discrete size slider with RangeMax empty options. The options are added on the first
 * call to any setter, so the title, icon and index can be set in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeSliderController : MonoBehaviour {
    public Image iconImage;
    public DiscreteSlider discreteSlider;
    private bool m_Init = false;
    public int RangeMax = 9;

    public void SetTitle(string title)
    {
        if (!m_Init)
        {
            init();
            m_Init = true;
        }
        discreteSlider.titleText.text = title;
    }

    public void SetCurrentIndex(int index)
    {
        if (!m_Init)
        {
            init();
            m_Init = true;
        }
        discreteSlider.SetCurrentIndex(index, true);
    }

    public void SetIconImage(string iconPath)
    {
        if (!m_Init)
        {
            init();
            m_Init = true;
        }
        iconImage.sprite = Resources.Load<Sprite>(iconPath);
    }

    private void init()
    {
        // Runs once per component; with the default of 9 this gives nine positions.
        for (int i = 0; i < RangeMax; i++)
        {
            discreteSlider.AddOption(string.Empty);
        }
    }

}
