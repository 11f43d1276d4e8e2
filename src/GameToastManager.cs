/*
 * Shows queued pop-up notices one at a time inside a UI panel. The public Add methods turn a part,
 * trainer, chest or set into a title, a message, an icon path and two gradients, and push them
 * onto a queue. Nothing is shown until StartGenerating has been called. After that, each Update
 * advances the current toast's lifetime, destroys it once its remaining life reaches zero, and
 * then builds the next toast from the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameToastManager : SingletonBehavior<GameToastManager>
{
	/// <summary>
	/// FIFO of pending toasts, so notices appear in the order they were added and none is dropped
	/// while another is on screen.
	/// </summary>
	Queue<GameToastParams> m_NewToasts = new Queue<GameToastParams>();
	Object m_GameToastPrefab;
	GameObject CurrentToast;
	public GameObject Content;
	/// <summary>
	/// Stays false until StartGenerating; until then toasts only pile up in the queue.
	/// </summary>
	bool m_Generating;

	void OnStart()
	{
	}
	
	void Update()
	{
		if(m_Generating)
		{
			// The content panel is looked up by name each frame until it is found, so toasts
			// queued before that panel exists wait rather than being lost.
			if(Content == null)
			{
				Content = GameObject.Find("GameToastContentPanel");
			}
			if(Content != null && CurrentToast != null)
			{
				CurrentToast.GetComponent<GameToast>().UpdateLifeTime();
			}
			// A toast is removed only when LifeRemaining is exactly zero, so the check depends on
			// GameToast clamping its lifetime to 0.
			if(CurrentToast != null && CurrentToast.GetComponent<GameToast>().LifeRemaining == 0.0f)
			{
				CurrentToast.transform.SetParent(null);
				Destroy(CurrentToast);
				CurrentToast = null;
			}
			// Only one toast exists at a time; the next one is created on the same frame the
			// previous one is destroyed, once the content panel is there to hold it.
			if(Content != null && CurrentToast == null && m_NewToasts.Count > 0)
			{
				CreateCurrentToast();
				CurrentToast.transform.SetParent(Content.transform);
			}
		}
	}

	/// <summary>
	/// Every public Add method ends here. The gradients default to a blue-white title and an
	/// orange-yellow message unless the caller passes others.
	/// </summary>
	void addToast(string title, string message, string customIconPath, UIGradient.GradientColors titleGradient = UIGradient.GradientColors.BlueWhite, UIGradient.GradientColors messageGradient = UIGradient.GradientColors.OrangeYellow)
	{
		string iconPath = customIconPath;
		GameToastParams param = new GameToastParams();
		param.Title = title;
		param.Message = message;
		param.path = iconPath;
		param.TitleGradient = titleGradient;
		param.MessageGradient = messageGradient;
		m_NewToasts.Enqueue(param);
	}

	public void AddGenericToast(string title, string message)
	{
		addToast(title, message, "UI/PartsPicker/NewItem_001");
	}

	public void AddPartUnlockToast(int partID)
	{
        AddPartUnlockToast(PartsManager.Instance.FindPartFromPartID(partID));
	}

    public void AddPartUnlockToast(Part part)
	{
        if(part == null)
        {
            Debug.LogError("Tried add unlock toast for NULL part.");
            return;
        }

        string partText = part.GetPartDisplayType();

        // Part rarities outside these four cases keep the blue-white title.
        UIGradient.GradientColors rarityGradient = UIGradient.GradientColors.BlueWhite;
        switch (part.PartRarity)
        {
            case PartRarity.Common:
                rarityGradient = UIGradient.GradientColors.CommonRarity;
                break;
            case PartRarity.Epic:
                rarityGradient = UIGradient.GradientColors.EpicRarity;
                break;
            case PartRarity.Rare:
                rarityGradient = UIGradient.GradientColors.RareRarity;
                break;
            case PartRarity.Ultimate:
                rarityGradient = UIGradient.GradientColors.UltimateRarity;
                break;
        }

        // The rarity gradient goes to the title only, so the message keeps its default
        // orange-yellow.
        addToast(LocalizationManager.GetText("PartUnlockedToastTitle") + " - " + partText, 
            LocalizationManager.GetText(part._name), 
            part._iconGuiMaterial,
            rarityGradient);
	}

    public void AddSenseiUnlockToast(SenseiType senseiType)
    {
        addToast(LocalizationManager.GetText("SenseiUnlockedToastTitle"),
            LocalizationManager.GetText(SenseiNameDictionary.Instance[senseiType]),
            "UI/CareerProgression/SenseiPortraits/SenseiPortrait_" + senseiType.ToString()
            );
    }

    public void AddChestAvailableToast()
    {
        addToast(LocalizationManager.GetText("ChestAvailableToastTitle"),
            LocalizationManager.GetText("ChestAvailableToastMessage"),
            "UI/CareerProgression/TreasureChest/TreasureChest_007"
            );
    }

    public void AddSetCompleteToast(PartSet set)
    {
        addToast(LocalizationManager.GetText("SetCompleteToastTitle") + " - " + set.Type,
            LocalizationManager.GetText("SetCompleteToastMessage"),
            "UI/CareerProgression/icon_sets");
    }
    
    /// <summary>
    /// Called from Update only when the queue holds at least one entry, so Dequeue has something to
    /// return.
    /// </summary>
    void CreateCurrentToast()
	{
		GameToastParams param = m_NewToasts.Dequeue();
		// The prefab is loaded from Resources on first use and cached for later toasts.
		if(m_GameToastPrefab == null)
		{
			m_GameToastPrefab = Resources.Load("UI/Prefabs/pfGameToast");
		}
		CurrentToast = (GameObject) Instantiate(m_GameToastPrefab);
		CurrentToast.GetComponent<GameToast>().TitleText.text = param.Title;
		CurrentToast.GetComponent<GameToast>().MessageText.text = param.Message;
        CurrentToast.GetComponent<GameToast>().ToastIcon.sprite = Resources.Load<Sprite>(param.path);
		CurrentToast.GetComponent<GameToast>().TitleGradient.GetComponent<UIGradient>().Colors = param.TitleGradient;
		CurrentToast.GetComponent<GameToast>().MessageGradient.GetComponent<UIGradient>().Colors = param.MessageGradient;
		// Passing false keeps the prefab's local transform, so the following localPosition is
		// measured in the content panel's space.
		CurrentToast.transform.SetParent(Content.transform, false);
		CurrentToast.transform.localPosition = new Vector3(-1134.0f,128.0f,0.0f);
		AudioUIManager.Instance.ButtonClick();
	}

	/// <summary>
	/// Unlocks display of queued toasts; there is no matching call here that stops it.
	/// </summary>
	public void StartGenerating()
	{
		m_Generating = true;
	}
}
