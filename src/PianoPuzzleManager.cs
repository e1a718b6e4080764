/*
 * Runs a stepping puzzle. Each note trigger stepped on starts the next platform in sequence, and
 * two triggers, taken from a shuffled cycle of five index pairs, mark the platform they start as
 * collapsing. A collapse or the reset switch waits briefly, then restores all platforms and
 * triggers and rewinds the step counter. Each effectStart moves to the next pair in the cycle
 * before resetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PianoPuzzleManager : ResetterBase {
    public NoteTriggerController[] noteTriggers;
    public NotePlatformController[] notePlatforms;
    public NoteTriggerController[] collapsingTriggers;

    public EffectAudio audioTone;
    public EffectAudio audioFallReset;

    public SwitchTrigger noteResetTrigger;

    public List<int[]> solutions;

    int index;

    private void Awake() {
        foreach( NoteTriggerController noteTrigger in noteTriggers ) {
            noteTrigger.onEffectStarted += new onEffectStartEventHandler( onTrigger );
        }
        foreach( NotePlatformController platform in notePlatforms ) {
            platform.onCollapsed += new onEffectStartEventHandler( onCollapsed );
        }

        // Drawing a random entry and removing it until none remain puts all five pairs into
        // solutions in a uniformly random order. Each pair indexes noteTriggers, so noteTriggers
        // needs at least six entries.
        List<int[]> tempSolutions = new List<int[]>() { new int[] { 1, 3 }, new int[] { 1, 4 }, new int[] { 2, 4 }, new int[] { 2, 5 }, new int[] { 3, 5 } };
        solutions = new List<int[]>();
        while( tempSolutions.Count > 0 ) {
            int index = UnityEngine.Random.Range( 0, tempSolutions.Count );
            solutions.Add( tempSolutions[ index ] );
            tempSolutions.RemoveAt( index );
        }

        noteResetTrigger.onSwitchEffectsStarted += new onEffectStartEventHandler( onResetTriggered );

        buildNewSolution();
    }

    public override void effectStart() {
        callOnEffectStarted();
        buildNewSolution();
        reset();
        callOnEffectFinished();
    }

    void buildNewSolution() {
        // Rotates the list, so successive calls walk the shuffled pairs in order and wrap after
        // five. With pairs {2,4} then {1,3}, the first call picks triggers 2 and 4 and the second
        // picks 1 and 3.
        int[] solution = solutions[ 0 ];
        solutions.RemoveAt( 0 );
        solutions.Add( solution );
        collapsingTriggers = new NoteTriggerController[ 2 ];
        collapsingTriggers[ 0 ] = noteTriggers[ solution[ 0 ] ];
        collapsingTriggers[ 1 ] = noteTriggers[ solution[ 1 ] ];
    }

    IEnumerator Failed() {
        yield return new WaitForSeconds( 0.1f );
        reset();
    }

    void reset( bool soft = true ) {

        index = 0;
        foreach( NotePlatformController platform in notePlatforms ) {
            platform.effectReset();
        }
        foreach( NoteTriggerController trigger in noteTriggers ) {
            trigger.gameObject.GetComponent<SwitchBase>().resetManual( false );
        }
    }

    void onCollapsed( ZEffect e ) {
        StartCoroutine( Failed() );
    }



    void onTrigger( ZEffect e ) {

        bool collapes = false;
        foreach( var trigger in collapsingTriggers ) {
            // Reference comparison against the sender decides whether this step lands on one of
            // the two collapsing notes.
            if( (object)trigger == (object)e ) {
                collapes = true;
                trigger.SetWrong();
                Debug.Log( "stomped on a collapsing" );
            }
        }

        Debug.Log( "stomped on a " + e );
        if( audioTone != null )
            audioTone.PlayIndex( index );

        // The tone for the current step has already played, but steps beyond notePlatforms.Length
        // start no further platform.
        if( index >= notePlatforms.Length )
            return;

        notePlatforms[ index ].effectStart();
        notePlatforms[ index ].collapsing = collapes;
        index++;
    }

    void onResetTriggered( ZEffect e ) {
        audioFallReset.Play();
        onCollapsed( e );
    }

}
