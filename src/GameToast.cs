/*
 * Slides a toast along x over LIFE_TIME. It moves from offset 0 to WIDTH during the first
 * TRANSITION_TIME, holds there, then returns to 0 during the last TRANSITION_TIME; each
 * UpdateLifeTime call advances it by one frame's time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameToast : MonoBehaviour
{

    static float LIFE_TIME = 3.5f;
    static float TRANSITION_TIME = .35f;
    static float WIDTH = 1134f;

    float m_LifeRemaining = LIFE_TIME;
    public float LifeRemaining { get { return m_LifeRemaining; } }

	public GameObject ParentObject;
	public UIGradient TitleGradient, MessageGradient;
	public Text TitleText, MessageText;
    public Image ToastIcon;

    public void UpdateLifeTime()
    {
        m_LifeRemaining = Mathf.Max(0, m_LifeRemaining - Time.deltaTime);
        float yOffset = 1f;
        if (m_LifeRemaining > LIFE_TIME - TRANSITION_TIME)
        {
            // After 0.1 s the remaining life is 3.4, so the offset is 0.1 / 0.35 ≈ 0.29 of WIDTH,
            // about 324.
            yOffset = (LIFE_TIME - m_LifeRemaining) / TRANSITION_TIME;
        }
        else if (m_LifeRemaining <= TRANSITION_TIME)
        {
            yOffset = m_LifeRemaining / TRANSITION_TIME;
        }
        ParentObject.transform.localPosition = new Vector3(WIDTH * yOffset, 0, 0);
    }

    public void OnClick()
    {
        // Only a click during the hold jumps to the exit slide; clicks while the toast is sliding
        // are ignored.
        if (m_LifeRemaining > TRANSITION_TIME && m_LifeRemaining < LIFE_TIME - TRANSITION_TIME)
        {
            m_LifeRemaining = TRANSITION_TIME;
        }
    }
    
}
