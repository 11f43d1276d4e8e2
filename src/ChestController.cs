/*
 * Drives one treasure chest graphic. SetChestType loads the body sprite and five lid frames for a
 * chest type and resets the chest to closed. OpenChest starts a short lid flip that Update plays
 * frame by frame. PlayOpenAnimation and OpenAnimationComplete connect the Animator with
 * ChestPanelController. SetChestType must run before OpenChest, because Update reads the frames it
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestController : MonoBehaviour
{

    /// <summary>
    /// {0} is the chest type name and {1} a frame number: frame 0 is the body and frames 1 to 5
    /// fill m_ChestSprites[0] to [4].
    /// </summary>
    static string CHEST_SPRITE_PATH = "UI/CareerProgression/TreasureChest/{0}/TreasureChest{0}_00{1}";
    static float OPEN_TIME = .1f;

    enum ChestOpenState : int
    {
        Closed = 0,
        Opening = 1,
        Open = 2
    }


    ChestOpenState m_ChestOpenState;
    float m_OpenTime;
    Sprite[] m_ChestSprites;

    public GameObject GlowSpriteHolder;
    public ChestPanelController ChestPanelController;
    public Image ChestBodyImage;
    public Image ChestLidImage;
    public Image GlowSpriteImage;
    public Animator Animator;
    public GameObject ExplosionEmitter;
    public GameObject FireworksEmitter;


    // Update is called once per frame
    void Update()
    {
        if (m_ChestOpenState == ChestOpenState.Opening)
        {
            m_OpenTime += Time.deltaTime;
            if (m_OpenTime >= OPEN_TIME)
            {
                m_OpenTime = OPEN_TIME;
                m_ChestOpenState = ChestOpenState.Open;
            }
            // Maps elapsed time to lid frames 0 to 3, so at 0.05 s of 0.1 s the index is 1. The
            // clamp above makes the final index exactly 3, so m_ChestSprites[4] is not reached
            // here.
            int index = (int)(3 * m_OpenTime / OPEN_TIME);
            ChestLidImage.overrideSprite = m_ChestSprites[index];
        }
    }

    public void PlayOpenAnimation()
    {
        Animator.Play ("Open");
    }


    public void OpenChest()
    {
        m_ChestOpenState = ChestOpenState.Opening;
        GlowSpriteHolder.SetActive(false);
        ExplosionEmitter.SetActive(true);
        FireworksEmitter.SetActive(false);
    }

    public void OpenAnimationComplete()
    {

        // Passes control to the panel, which unlocks and reveals the prizes.
        this.ChestPanelController.OnOpenAnimationComplete();
    }
    public void  SetChestType(GameChestType type)
    {        
        m_ChestSprites = new Sprite[5];

        for(int i=0; i < 5; ++i)
        {
            string spritePath = string.Format (CHEST_SPRITE_PATH, type.ToString (), (i + 1).ToString ());
            Sprite sprite = Resources.Load<Sprite>(spritePath);
            m_ChestSprites[i] = sprite;
        }

        ChestBodyImage.sprite = Resources.Load<Sprite>(string.Format (CHEST_SPRITE_PATH, type.ToString (), 0.ToString ()));        
        m_ChestOpenState = ChestOpenState.Closed;
        m_OpenTime = 0;

        ChestLidImage.overrideSprite = m_ChestSprites[0];

    }

}
