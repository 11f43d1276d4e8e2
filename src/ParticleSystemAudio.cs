/*
 * Plays AwakeSound once at Start, then compares each frame's particle count with the last one
 * seen. It plays ParticleCreateSound when the count rises and ParticleDestroySound when it falls,
 * one sound per frame however many particles changed.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemAudio : MonoBehaviour
{
	public AudioUIManager.RandomSound AwakeSound;
	public AudioUIManager.RandomSound ParticleCreateSound;
	public AudioUIManager.RandomSound ParticleDestroySound;

	private ParticleSystem m_System;
	private int m_Count = 0;


	void Awake()
	{
		m_System = GetComponent<ParticleSystem>();
	}

	void Start()
	{
		AudioUIManager.Instance.PlaySound(AwakeSound);
	}

	void Update()
	{
		if (m_System.particleCount > m_Count)
		{
			AudioUIManager.Instance.PlaySound(ParticleCreateSound);
			m_Count = m_System.particleCount;
		}
		else if (m_System.particleCount < m_Count)
		{
			AudioUIManager.Instance.PlaySound(ParticleDestroySound);
			m_Count = m_System.particleCount;
		}
	}
}
