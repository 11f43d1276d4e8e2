/*
 * Shows one sensei tile in a locked or unlocked look and forwards clicks only from unlocked tiles.
 * SetSenseiAndOnClick loads the portrait and caches the portrait's starting material before
 * UpdateState can swap it, then applies the state. UpdateState calls the completion callback only
 * for an unlocked sensei, which lets the list count them.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SenseiTileController : MonoBehaviour 
{
	public Image SenseiPortrait;
	public Image CheckRing;
	public Image Checkmark;
	public Image Lock;
	public Text SenseiName;

	public delegate void OnSenseiCompleteDelegate();
	public delegate void OnSenseiTileButtonClickDelegate(SenseiType type);
	private OnSenseiTileButtonClickDelegate m_OnClick;

	private SenseiType m_Type = SenseiType.invalid;

	/// <summary>
	/// Shared by all tiles: the first tile's original portrait material, which unlocked tiles get
	/// back.
	/// </summary>
	private static Material DEFAULT_UI_MAT;

    public void SetSenseiAndOnClick(SenseiType type, OnSenseiCompleteDelegate onComplete, OnSenseiTileButtonClickDelegate onClick)
	{
		m_Type = type;
		m_OnClick = onClick;

		Sprite senseiSprite = Resources.Load<Sprite>("UI/CareerProgression/SenseiPortraits/SenseiPortrait_" + m_Type);
		if (senseiSprite != null)
			SenseiPortrait.sprite = senseiSprite;
		else
			Debug.LogError("Missing portrait for Sensei " + type);

		if (DEFAULT_UI_MAT == null)
			DEFAULT_UI_MAT = SenseiPortrait.material;

		UpdateState(onComplete);
	}

    public void UpdateState(OnSenseiCompleteDelegate onComplete) {
        
		// A tile that has not yet been given a sensei does nothing here.
		if (m_Type != SenseiType.invalid)
		{
			bool unlocked = UnlocksManager.Instance.IsSenseiUnlocked(m_Type);
			SenseiName.text = unlocked ? SenseiNameDictionary.Instance[m_Type] : "???"; 
			Lock.enabled = !unlocked;
			CheckRing.enabled = unlocked;
			Checkmark.enabled = unlocked;
			// Locked tiles get a new grayscale material instance on each call; the one that an
			// earlier call made is freed first.
			if (SenseiPortrait.material != DEFAULT_UI_MAT)
				UnityEngine.Object.Destroy(SenseiPortrait.material);
			SenseiPortrait.material = unlocked ? DEFAULT_UI_MAT : UnityEngine.Object.Instantiate(Resources.Load<Material>("UI/CareerProgression/GrayScaleImageMaterial"));

			if (onComplete != null && unlocked)
			{
				onComplete();
			}
		}
	}

	/// <summary>
	/// A locked sensei plays the Error sound instead of opening a bio.
	/// </summary>
	public void onButtonClick()
	{
		if (m_OnClick != null)
		{
			if (UnlocksManager.Instance.IsSenseiUnlocked(m_Type))
				m_OnClick(m_Type);
			else
				AudioUIManager.Instance.PlaySound("Error");
		}
		else
			Debug.LogError("Error: SenseiTileController::m_OnClick is NULL and should not be.");
	}
}
