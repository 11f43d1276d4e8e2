/*
 * While this component is enabled, hides the body part in the chosen slot on the first creature
 * found in the scene, and shows it again when disabled.
 */
using UnityEngine;

public class HideBodyPart : MonoBehaviour
{
    public CYOSPartSlot Part;

    private SkylanderCreatureBehaviour m_Creature = null;

    void OnEnable()
    {
        m_Creature = UnityEngine.Object.FindObjectOfType<SkylanderCreatureBehaviour>() as SkylanderCreatureBehaviour;
        if (m_Creature != null)
            m_Creature.ShowBodyPart(Part, false);
    }

    void OnDisable()
    {
        if (m_Creature != null)
            m_Creature.ShowBodyPart(Part, true);
    }
}
