/*
 * Watches a chain of Snappers and starts every effect once the stack built through snappedTop
 * links matches sequence. effectStart resets each snapper and its ResetPosition, while Awake
 * resets the snappers without moving them.
 */
using UnityEngine;

public class TotemPuzzleManager : ResetterBase {
    public Snapper[] sequence;
    public EffectBase[] effects;

    // Use this for initialization
    public void Awake() {
		foreach(Snapper s in sequence){
			s.onSnap += onSnapped;
		}
		reset(false);
    }

    private void reset(bool resetPositions = true) {
		foreach(Snapper s in sequence){
			s.Reset();
            if (resetPositions) s.gameObject.GetComponent<ResetPosition>().effectStart();
		}
    }

    public override void effectStart() {
        callOnEffectStarted();
        reset();
        callOnEffectFinished();
    }

	private void onSnapped(){
		if(IsSequenceDone()){
			Debug.Log("COMPLETED!");
            foreach (EffectBase eb in effects) {
                eb.effectStart();
            }
		} else {
			Debug.Log("snapped");
		}
	}
	
	/// <summary>
	/// Walks up from sequence[0], checking each snapper below the top against sequence[i - 1]. The
	/// walk stops after 99 links, and i ends as the chain length, which must equal sequence.Length.
	/// </summary>
	private bool IsSequenceDone(){
		bool done = true;
		Snapper temp = sequence[0];
		
		int i = 1;
		while(temp.snappedTop != null && i < 100){
			if(temp != sequence[i-1]) {
				done = false;
			}
			temp = temp.snappedTop;
            i++;
		}
		
		if(i != sequence.Length){
			done = false;
		}
			
		return done;
	}
}
