/*
 * What a switch or checkpoint can start and reset: implemented by EffectBase.
 */
public interface ZEffect
{
	void effectStart();
	void effectReset();
}
