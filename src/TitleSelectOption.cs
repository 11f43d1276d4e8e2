/*
 * Shows one carousel slot that cross-fades between a title text and an icon. A fade value of 1
 * shows only the text and 0 only the icon; Active targets 1 and Available targets 0. Each frame,
 * Update moves the value toward the target of the current state. SetTargetMenu loads new content
 * and jumps straight to the state it is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSelectOption : MonoBehaviour 
{
    public enum DisplayState
    {
        Available,
        Active
    }

    public Text Text;
    public Image Icon;
    public TitleSelectController Controller;

    private DisplayState? m_State;
    private float m_CrossFade = 0;
    private float? m_FadeTime;

    public void Init(Transform parent, TitleSelectController controller)
    {
        transform.SetParent(parent, false);
        Controller = controller;
    }

    public DisplayState State
    {
        get { return m_State ?? DisplayState.Available; }
    }

    public void SetState(DisplayState state, bool immediate)
    {
        if (state != m_State || m_State == null)
        {
            m_State = state;
            if(immediate)
            {
                float crossfade = GetCrossFade(state);
                ApplyCrossFade(crossfade);
            }
        }
    }

    public void SetTargetMenu(MenuPage menu, DisplayState displayState)
    {
        if (menu != null)
        {
            Text.text = menu.TitleText;
            Icon.sprite = Resources.Load<Sprite>(menu.MenuIconImage);
            SetState(displayState, true);
        }
        else
        {
            Text.text = string.Empty;
            Icon.sprite = null;
        }
    }

    void Update() 
    {
        UpdateCrossFade();
    }

    private float GetCrossFade(DisplayState state)
    {
        return state == DisplayState.Active ? 1f : 0f;
    }

    private void ApplyCrossFade(float crossFade)
    {
        m_CrossFade = Mathf.Clamp01(crossFade);
        ApplyAlpha(Text, m_CrossFade);
        ApplyAlpha(Icon, 1f - m_CrossFade);
    }

    private void ApplyAlpha(Graphic graphic, float a)
    {
        Color c = graphic.color;
        c.a = a;
        graphic.color = c;
        // A fully transparent graphic is also disabled, so the text stops drawing at fade 0 and
        // the icon at fade 1.
        graphic.enabled = a > 0f;
    }

    private void UpdateCrossFade()
    {
        float target_crossfade = GetCrossFade(State);
        // Without a controller the step is unbounded, so the fade completes in one frame. With
        // FadeTime 0.25, a full fade takes 0.25 s.
        float max_crossfade_change = Controller != null ? (Time.deltaTime / Controller.FadeTime) : float.MaxValue;
        float new_crossfade = Mathf.MoveTowards(m_CrossFade, target_crossfade, max_crossfade_change);
        ApplyCrossFade(new_crossfade);
    }
}
