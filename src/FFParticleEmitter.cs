/*
 * Emits bursts of particles around its own position, taking objects from a GameObjectPool and
 * returning each one after its random lifetime.
 */
using UnityEngine;
using System.Collections;

public class FFParticleEmitter : MonoBehaviour {


	/// <summary>
	/// Bundles object and lifetime because the string form of StartCoroutine passes a single
	/// argument.
	/// </summary>
	private struct objTimeWrapper {
		public GameObject Obj;
		public float TimeToLive;
	}

	public GameObjectPool Spawner;
	public float PostionOffsetRangeStart = 0;
	public float PostionOffsetRangeEnd = 5;

	public float RotatingRandomRangeStart;
	public float RotatingRandomRangeEnd;

	public float ParticlesEmitDelayRangeStart = 1;
	public float ParticlesEmitDelayRangeEnd = 2;

	public float TimeToLiveRangeStart = 3;
	public float TimeToLiveRangeEnd = 4;

	public float EmitAtOnce = 10;


	private float lastEmittedTime;
	private float secondsSinceStart;

	void Update ()
	{
		// The check uses elapsed time before this frame's delta. On the first frame 0 < 0 fails
		// and nothing is emitted; the second frame starts the first burst.
		float currentSecondsSinceStart = secondsSinceStart;

		secondsSinceStart += Time.deltaTime;

		if (lastEmittedTime < currentSecondsSinceStart) {

			// EmitAtOnce is a float, so 2.5 gives three particles.
			for (int i = 0; i < EmitAtOnce; i++) {
				
				// Re-rolled for each particle, so the last roll in the burst decides: at 5 s with
				// a 1–2 s range, the next burst comes between 6 and 7 s.
				lastEmittedTime = currentSecondsSinceStart + UnityEngine.Random.Range(ParticlesEmitDelayRangeStart, ParticlesEmitDelayRangeEnd);

				GameObject obj = Spawner.SpawnObject(transform.position + new Vector3(
					UnityEngine.Random.Range(PostionOffsetRangeStart, PostionOffsetRangeEnd), 
					UnityEngine.Random.Range(PostionOffsetRangeStart, PostionOffsetRangeEnd), 
					UnityEngine.Random.Range(PostionOffsetRangeStart, PostionOffsetRangeEnd)));

				// A null from the pool ends the rest of this burst.
				if (obj == null) {
					return;
				}

				float timeToLive = UnityEngine.Random.Range (TimeToLiveRangeStart, TimeToLiveRangeEnd);

				IFFParticle iFFPartile = obj.GetComponent<IFFParticle> ();
				iFFPartile.ResetParticle ();
				iFFPartile.TimeToLive = timeToLive;

				obj.transform.SetParent (transform);
				StartCoroutine ("UnspawnParticle", new objTimeWrapper{ Obj = obj, TimeToLive = timeToLive });
			}
		}
	}
		
	private IEnumerator UnspawnParticle(objTimeWrapper wrapper) {
		yield return new WaitForSeconds (wrapper.TimeToLive);
		Spawner.UnSpawnObject (wrapper.Obj);
	}
}
