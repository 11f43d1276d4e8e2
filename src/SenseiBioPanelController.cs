/*
 * Fills the sensei bio panel for one sensei and grants that sensei's reward part. SetSensei loads
 * the name, bio, portrait and quoted catchphrase, then looks up the reward part by ID. If that
 * part is still locked, it unlocks it and shows a toast, then styles the part's type text by
 * rarity. Passing invalid only clears the catchphrase player's sensei. The catchphrase button
 * plays whatever m_Type holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SenseiBioPanelController : MonoBehaviour 
{

	public CatchPhrasePlayer AudioController;
	public Text SenseiNameText;
	public Image SenseiPortrait;
	public Text SenseiBioText;
	public Text SenseiCatchphraseText;
	public ScrollRect Scroll;
	public Text UnlockedPartName;
	public Text UnlockedPartTypeText;
	public Image UnlockedPartImage;
	public GameObject UnlockedPartObject;

	private SenseiType m_Type;
	private Part m_RewardPart;

	public void SetSensei(SenseiType type)
	{
		m_Type = type;

		if(m_Type != SenseiType.invalid)
		{
			AudioController.Sensei = type;

			SenseiNameText.text = SenseiNameDictionary.Instance[m_Type].ToUpper();

			SenseiBioText.text = SenseiBioDictionary.Instance[m_Type];
			SenseiPortrait.overrideSprite = Resources.Load<Sprite>("UI/CareerProgression/SenseiPortraits/SenseiPortrait_" + type);

			SenseiCatchphraseText.text = "\"" + SenseiCatchphraseDictionary.Instance[m_Type] + "\"";

			// 1.0 is the top of a ScrollRect, so each new bio starts scrolled up.
			Scroll.verticalNormalizedPosition = 1.0f;

			// Unlock this part if not unlocked :
			m_RewardPart = PartsManager.Instance.FindPartFromPartID(SenseiPartUnlockDictionary.Instance[m_Type]);
			UnlockedPartName.text = LocalizationManager.GetText(m_RewardPart._name);
			UnlockedPartImage.sprite = Resources.Load<Sprite>(m_RewardPart._iconGuiMaterial);
			// Opening a bio is what unlocks its reward part; this check limits the unlock and its
			// toast to the first view.
			if (!UnlocksManager.Instance.IsPartUnlocked(m_RewardPart))
			{
				// Unlock it!
				UnlocksManager.Instance.UnlockPart(m_RewardPart, false);
				GameToastManager.Instance.AddPartUnlockToast(m_RewardPart);
			}

		}
		else
		{
			AudioController.Sensei = null;
			// No sensei means no reward part to style the label from.
			return;
		}

		// Rarity picks the gradient preset for the type label; rarities outside these four keep
		// the current gradient.
		switch(m_RewardPart.PartRarity)
		{
		case PartRarity.Common:
			UnlockedPartTypeText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.CommonRarity;
			break;
		case PartRarity.Rare:
			UnlockedPartTypeText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.RareRarity;
			break;
		case PartRarity.Epic:
			UnlockedPartTypeText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.EpicRarity;
			break;
		case PartRarity.Ultimate:
			UnlockedPartTypeText.GetComponent<UIGradient>().Colors = UIGradient.GradientColors.UltimateRarity;
			break;
		}
		UnlockedPartTypeText.text = m_RewardPart.GetPartDisplayType();
	}

	public void OnCatchphraseButtonClick()
	{
		AudioController.PlaySensei(m_Type);
	}
}
