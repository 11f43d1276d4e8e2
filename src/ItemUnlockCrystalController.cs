/*
 * Prepares and reveals what comes out of a crystal, either a part or a trainer. SetPart or
 * SetSensei is called before opening and tints the crystal, the particles and the rarity text.
 * OnCrackOpenComplete then shows the icon and the name. When the item is a part, it also queues a
 * set-complete toast if that part finished its set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemUnlockCrystalController : MonoBehaviour
{
	/// <summary>
	/// Amount handed to ColorFader.Fade for every tint used here.
	/// </summary>
	const float COLOR_FADE = 0.5f;

	Part m_UnlockedPart;
	/// <summary>
	/// Stays invalid unless SetSensei receives a real trainer; the reveal checks this to choose
	/// between the trainer path and the part path.
	/// </summary>
	SenseiType m_SenseType = SenseiType.invalid;
	/// <summary>
	/// True by default; SetSensei or SetPart with a real item set it to false.
	/// </summary>
	public bool Opened = true;

	public GameObject Crystal;
	public MeshRenderer MeshRenderer;
	public GameObject Image;
	public Text ItemNameText;
	public Text ItemRarityText;
	public GameObject SenseiInfoButtonObject;
	public GameObject CrystalAnim;
	public GameObject SparkleEmitter;
    public GameObject Glow;
	public GameObject Shockwave;
	public GameObject Beams;
	public GameObject Smoke;
	public GameObject Debris;
	string m_RarityText = string.Empty;
	
	static Color SENSEI_COLOR = new Color(1.0f, 0.45f, 0.0f);
	/// <summary>
	/// Passing invalid only records it and changes nothing visible, which leaves the reveal on the
	/// part path.
	/// </summary>
	public void SetSensei(SenseiType type)
	{
        m_SenseType = type;
        if (type != SenseiType.invalid)
        {
			Opened = false;
			m_RarityText = LocalizationManager.GetText("Sensei")+"!";
			ItemRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.OrangeYellow;
			MeshRenderer.material.SetColor("_Color",SENSEI_COLOR);
			// The crystal mesh gets the full orange, while the five particle systems get the faded
			// version.
			Color c = ColorFader.Fade(SENSEI_COLOR, COLOR_FADE);
			SparkleEmitter.GetComponent<ParticleSystem>().startColor = c;
			Shockwave.GetComponent<ParticleSystem>().startColor = c;
			Beams.GetComponent<ParticleSystem>().startColor = c;
			Smoke.GetComponent<ParticleSystem>().startColor = c;
			Debris.GetComponent<ParticleSystem>().startColor = c;
        }
    }

    /// <summary>
    /// A null part is stored but leaves every visual unchanged.
    /// </summary>
    public void SetPart(Part part)
    {
        m_UnlockedPart = part;
        if (part != null)
        {
			Opened = false;
			Color partColor;
			switch(part.PartRarity)
			{
			case PartRarity.Common:
				partColor = ColorFader.Fade(ColorDatabase.COMMON_COLOR,COLOR_FADE);
				ItemRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.CommonRarity;
				break;
			case PartRarity.Rare:
				partColor = ColorFader.Fade(ColorDatabase.RARE_COLOR,COLOR_FADE);				
				ItemRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.RareRarity;
				break;
			case PartRarity.Epic:
				partColor = ColorFader.Fade(ColorDatabase.EPIC_COLOR,COLOR_FADE);				
				ItemRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.EpicRarity;
				break;
			case PartRarity.Ultimate:
				partColor = ColorFader.Fade(ColorDatabase.MYTHIC_COLOR,COLOR_FADE);				
				ItemRarityText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.UltimateRarity;
				break;
			// Other rarity values fall back to plain blue and leave the rarity text gradient as it
			// was.
			default:
				partColor = Color.blue;
				break;
			}
            MeshRenderer.material.SetColor("_Color",partColor);
			// Here the mesh, the rarity text and all the particles share the same faded colour.
			ItemRarityText.color = partColor;
			SparkleEmitter.GetComponent<ParticleSystem>().startColor = partColor;
			Shockwave.GetComponent<ParticleSystem>().startColor = partColor;
			Beams.GetComponent<ParticleSystem>().startColor = partColor;
			Smoke.GetComponent<ParticleSystem>().startColor = partColor;
			Debris.GetComponent<ParticleSystem>().startColor = partColor;
			m_RarityText = part.GetPartDisplayType();
        }
    }
	/// <summary>
	/// Runs after the crack-open animation. Unless a trainer was set, it reads the stored part's
	/// icon and name, so SetPart must have received a non-null part beforehand.
	/// </summary>
	public void OnCrackOpenComplete()
	{
		AudioUIManager.Instance.PlaySound("CrystalOpen");
        Glow.SetActive(true);
		
		ItemRarityText.text = m_RarityText;
		CrystalAnim.SetActive(false);

        if (m_SenseType == SenseiType.invalid)
        {
            SenseiInfoButtonObject.SetActive(false);
            Image.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(m_UnlockedPart._iconGuiMaterial);
            ItemNameText.text = LocalizationManager.GetText(m_UnlockedPart._name);

        }
        else
        {
            SenseiInfoButtonObject.SetActive(true);
            Image.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("UI/CareerProgression/SenseiPortraits/SenseiPortrait_" + m_SenseType.ToString());
            ItemNameText.text = LocalizationManager.GetText(SenseiNameDictionary.Instance[m_SenseType]);

        }

		Image.SetActive(true);
		ItemNameText.enabled = true;

        // The set check applies to parts only. It uses the already unlocked state: if this part
        // was the last locked member of its set and the set's reward part is still locked, a
        // set-complete toast is queued.
        if (m_SenseType == SenseiType.invalid)
        {
            PartSet s = PartsManager.PartSetDatabase.FindSetForPart(m_UnlockedPart);
            if (s != null && s.AreAllPartsUnlocked() && !UnlocksManager.Instance.IsPartUnlocked(s.RewardPart))
            {
                GameToastManager.Instance.AddSetCompleteToast(s);
            }
		}
	}
	public void ActivateSparkles()
	{
		SparkleEmitter.SetActive(true);
	}

    /// <summary>
    /// Stores the trainer for the collection scene to pick up and then switches scenes.
    /// </summary>
    public void OnSenseiInfoButtonClick()
    {
        CollectionSetsSceneController.GoToSensei = m_SenseType;
        WELRITECSceneManager.Instance.SwitchScene("CollectionSetsScene");
    }
}
