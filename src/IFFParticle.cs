/// <summary>
/// Contract the emitter uses on spawned objects: ResetParticle first, then TimeToLive.
/// </summary>
public interface IFFParticle
{
	float TimeToLive{ set; get;}

	void ResetParticle();
}
