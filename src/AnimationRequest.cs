/*
 * Holds an animation trigger on the first creature found in the scene while this object is
 * enabled, and releases it on disable.
 */
using UnityEngine;

public class AnimationRequest : MonoBehaviour
{
    public string AnimTrigger;
    SkylanderCreatureBehaviour m_Creature;

    void OnEnable()
    {
        // Cached so OnDisable releases the trigger on the same creature it was set on.
        m_Creature = FindObjectOfType<SkylanderCreatureBehaviour>();
        if (m_Creature != null)
        {
            m_Creature.RequestAnimState(AnimTrigger, true);
        }
    }

    void OnDisable()
    {
        if (m_Creature != null)
        {
            m_Creature.RequestAnimState(AnimTrigger, false);
        }
    }
}
