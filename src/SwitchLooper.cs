/// <summary>
/// Timed switch that starts on Awake; each effect restart sets faze ready, then starts again.
/// </summary>
public class SwitchLooper : SwitchTimed{
	public SwitchLooper(){}
	
	public override void Awake(){
		base.Awake();
		start();
	}
	
	protected override void onEffectRestarted(ZEffect e){
		faze = Faze.ready;
		start();
	}
	
}
