/*
 * Drives a chain puzzle. Filling the large liquid filler starts the small one, which at 30% shows
 * a water trigger. Tap presses drop water, and each finished particle run spawns a cloud up to
 * maxClouds, after which the tap breaks. Clouds are tracked through merges and splits, the oven
 * door slider gates cloud detection, and a cloud in the detector with the door closed charges the
 * motor until the teleport trigger turns on. CheckFrustum, run from the receiver delegate's
 * update, advances all of this, and Reset puts every part back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PortalPuzzle : ResetterBase {
    public MultiLiquidFillerController liquidFillerControllerLarge;
    public MultiLiquidFillerController liquidFillerControllerSmall;

    public EffectBase waterDrop;
    public SwitchTrigger waterTrigger;
    public TouchButton kohoutekButton;

    public EffectParticleSystem particleSystem;
    /// <summary>
    /// Caps how many clouds the particle runs may spawn. createdClouds keeps counting past it,
    /// which is what breaks the tap.
    /// </summary>
    public int maxClouds = 4;
    public int createdClouds;

    public TouchSlider ovenDoor;

    public Animation kohoutekAnimation;
    public AnimationClip kohoutekZaseknut;
    public AnimationClip kohoutekSpadl;

    private bool disableKohoutek = false;
    private bool ovenDoorIsOpen = false;

    public CloudDetector cloudDetector;
    public GameObject cloudPrefab;
    public Vector3 cloudOrigin;    

    private List<CloudController> clouds;
    private List<CloudController> detectedClouds = new List<CloudController>();

    public Animation motorAnimation;
    public AbstractProgress progressBar;

    public ParticleSystem energyOutEffect;
    public JacobsLadder jacobsLadder;

    public EffectAudio audioDrop;

    public EffectAudio audioCloudFlashCreated;
    public EffectAudio audioTapBroken;


    public EffectAudio[] audioCableSparks;
    public EffectAudio audioMotor;

    /// <summary>
    /// chargingProgress runs from 0 to 1, and chargingFinished latches at 1 so progress no longer
    /// rises, drains or updates the bar until Reset.
    /// </summary>
    private bool chargingMotor = false;
    private bool chargingFinished = false;
    private float chargingProgress = 0.0f;
    public float chargingSpeed = 1.0f;

    public Vector2 cloudMin = new Vector2( float.NegativeInfinity, float.NegativeInfinity );
    public Vector2 cloudMax = new Vector2( float.PositiveInfinity, float.PositiveInfinity );

    public GameObject teleportTrigger;

    public ReceiverDelegate recDel;

    void Awake() {
        clouds = new List<CloudController>();
        // Reset runs before OnEnable subscribes to updates, so the first CheckFrustum sees a cleared
        // puzzle. When recDel is unset, no subscription is made and CheckFrustum is never called.
        Reset();
    }

    void OnEnable() {
        // Subscriptions are paired with OnDisable. Removing a fresh delegate works because C#
        // delegates compare equal by target and method.
        kohoutekButton.onRelease += new TouchButton.ButtonRelease( KohoutekOnRelease );
        if( recDel != null ) recDel.onUpdate += new ReceiverDelegate.DispatchOnUpdateHandler( CheckFrustum );
        particleSystem.OnCompleteHandler += new EffectParticleSystem.OnCompleteDelegate( OnParticleSystemComplete );
        cloudDetector.OnCloudDetectEnterHandler += new CloudDetector.OnCloudDetectDelegate( OnCloudDetectEnter );
        cloudDetector.OnCloudDetectExitHandler += new CloudDetector.OnCloudDetectDelegate( OnCloudDetectExit );
    }

    void OnDisable() {
        kohoutekButton.onRelease -= new TouchButton.ButtonRelease( KohoutekOnRelease );
        if( recDel != null ) recDel.onUpdate -= new ReceiverDelegate.DispatchOnUpdateHandler( CheckFrustum );
        particleSystem.OnCompleteHandler -= new EffectParticleSystem.OnCompleteDelegate( OnParticleSystemComplete );
        cloudDetector.OnCloudDetectEnterHandler -= new CloudDetector.OnCloudDetectDelegate( OnCloudDetectEnter );
        cloudDetector.OnCloudDetectExitHandler -= new CloudDetector.OnCloudDetectDelegate( OnCloudDetectExit );
    }

    void OnCloudDetectEnter( CloudController cloudController ) {
        if( !detectedClouds.Contains( cloudController ) ) detectedClouds.Add( cloudController );
        chargingMotor = true;
        Debug.Log( "Charging Motor " + chargingMotor );
    }

    void OnCloudDetectExit( CloudController cloudController ) {
        detectedClouds.Remove( cloudController );
        // Merged or split clouds are destroyed without an exit; their entries are dropped here.
        detectedClouds.RemoveAll( c => c == null );
        chargingMotor = detectedClouds.Count > 0;
        Debug.Log( "Charging Motor " + chargingMotor );
    }

    void OnParticleSystemComplete() {
        Debug.Log( "OnParticleSystemComplete" );
        // createdClouds rises on every completion, even past the cap. With maxClouds 4, the first
        // four completions each spawn a cloud.
        if( createdClouds < maxClouds ) {
            CreateCloud();
        }
        createdClouds++;
    }

    void CreateCloud() {

        var cloudInstance = (GameObject)Instantiate( cloudPrefab, cloudOrigin, Quaternion.identity );
        // The clone is configured while inactive and only then activated, so its bounds and
        // handlers are set before it is active again.
        cloudInstance.active = false;
        CloudController cc = cloudInstance.GetComponent<CloudController>();
        cc.anchorMinMax = cloudOrigin;
        cc.min = cloudMin;
        cc.max = cloudMax;
        cc.refreshBounds();
        cc.onCloudMerge += new onCloudMergeHandler( onCloudMerge );
        cc.onCloudSplit += new onCloudSplitHandler( onCloudSplit );
        cloudInstance.active = true;
        clouds.Add( cc );
    }

    void onCloudMerge( CloudController a, CloudController b, CloudController merged ) {
        // A merge replaces both parents in the list with the merged cloud and moves the handlers
        // over, so later merges and Reset see only current clouds.
        clouds.Remove( a );
        a.onCloudMerge -= new onCloudMergeHandler( onCloudMerge );
        a.onCloudSplit -= new onCloudSplitHandler( onCloudSplit );
        clouds.Remove( b );
        b.onCloudMerge -= new onCloudMergeHandler( onCloudMerge );
        b.onCloudSplit -= new onCloudSplitHandler( onCloudSplit );
        clouds.Add( merged );
        merged.onCloudMerge += new onCloudMergeHandler( onCloudMerge );
        merged.onCloudSplit += new onCloudSplitHandler( onCloudSplit );

        if( merged.GetComponentInChildren<Flash>() != null ) {
            if( audioCloudFlashCreated != null ) audioCloudFlashCreated.Play();
        }
    }

    void onCloudSplit( CloudController a, CloudController split1, CloudController split2 ) {
        Debug.Log( "cloud split" );
        // Same bookkeeping as a merge in reverse: the parent leaves the list and both halves join
        // it with handlers attached.
        clouds.Remove( a );
        a.onCloudMerge -= new onCloudMergeHandler( onCloudMerge );
        a.onCloudSplit -= new onCloudSplitHandler( onCloudSplit );

        clouds.Add( split1 );
        split1.onCloudMerge += new onCloudMergeHandler( onCloudMerge );
        split1.onCloudSplit += new onCloudSplitHandler( onCloudSplit );

        clouds.Add( split2 );
        split2.onCloudMerge += new onCloudMergeHandler( onCloudMerge );
        split2.onCloudSplit += new onCloudSplitHandler( onCloudSplit );
    }

    void KohoutekOnRelease() {
        // Presses are ignored once the tap has broken or while its animation still plays, so rapid
        // presses cannot queue drops.
        if( disableKohoutek || kohoutekAnimation.isPlaying )
            return;

        // Below the cap, the tap sticks and drops water. Once createdClouds reaches maxClouds, the
        // next press plays the falling clip and disables the tap until Reset.
        if( createdClouds < maxClouds ) {
            kohoutekAnimation.Play( kohoutekZaseknut.name );
            waterDrop.effectStart();

            if( audioDrop != null )
                audioDrop.Play();

        } else {
            kohoutekAnimation.Play( kohoutekSpadl.name );
            disableKohoutek = true;

            if( audioTapBroken != null )
                audioTapBroken.Play();
        }
    }

    void ResetClouds() {
        createdClouds = 0;
        cloudDetector.ClearClouds();
        for( int i = 0; i < clouds.Count; i++ ) {
            // Destroyed Unity objects compare equal to null, so entries already gone are skipped.
            if( clouds[ i ] != null )
                GameObject.Destroy( clouds[ i ].gameObject );
        }

        clouds.Clear();
    }

    void Reset() {

        teleportTrigger.SetActive( false );
        //Pocet Cloudu
        if( particleSystem != null ) {
            particleSystem.Reset();
        }
        ResetClouds();

        //Jestli je otevrena
        ovenDoorIsOpen = false;

        //Jestli se ma spoustet
        waterTrigger.gameObject.SetActive( false );

        //Jestli lze detekovat mraky

        waterTrigger.resetManual( false );

        // ovenDoorIsOpen was just cleared, so detection starts off. The slider itself is not
        // moved, so if it still reads above 0.7, the next CheckFrustum opens the door state again.
        cloudDetector.detectNewClouds = ovenDoorIsOpen;

        //Kohoutek
        disableKohoutek = false;
        if( kohoutekAnimation != null ) {
            kohoutekAnimation.Rewind();
            kohoutekAnimation.Play( kohoutekZaseknut.name );
        }
        //Velka Voda
        if( liquidFillerControllerLarge != null ) {
            liquidFillerControllerLarge.wheel.movable = true;
            liquidFillerControllerLarge.Reset();
            // Only the large filler flows at first; CheckFrustum lets the small one flow once the
            // large one is full.
            liquidFillerControllerLarge.enableFlow = true;
        }
        //Mala Voda
        if( liquidFillerControllerSmall != null ) {
            liquidFillerControllerSmall.wheel.movable = true;
            liquidFillerControllerSmall.Reset();
            liquidFillerControllerSmall.enableFlow = false;
        }


        if( progressBar != null ) {
            progressBar.Progress = 0;
        }

        if( energyOutEffect != null ) {
            energyOutEffect.Stop();
            energyOutEffect.Clear();
        }

        if( motorAnimation != null ) {
            motorAnimation.Rewind();
            motorAnimation.Stop();
        }
        if( jacobsLadder != null ) {
            jacobsLadder.enabled = false;
        }


        if( audioCloudFlashCreated != null ) {
            audioCloudFlashCreated.Stop();
        }

        if( audioTapBroken != null ) {
            audioTapBroken.Stop();
        }

        if( audioMotor != null ) {
            audioMotor.Stop();
        }

        foreach( EffectAudio a in audioCableSparks ) {
            a.Stop();
        }

        chargingProgress = 0;
        detectedClouds.Clear();
        chargingMotor = false;
        chargingFinished = false;


    }

    void CheckFrustum() {
        // Each stage unlocks the next. A full large filler (progress 1) lets the small one flow,
        // and the small one at 0.3 shows the water trigger once, since the inactive check stops it
        // being reset on every call.
        if( liquidFillerControllerLarge.progress >= 1 ) {
            liquidFillerControllerSmall.enableFlow = true;
        }
        if( liquidFillerControllerSmall.progress >= 0.3f ) {
            if( waterTrigger.gameObject.active == false ) {
                waterTrigger.gameObject.SetActive( true );
                waterTrigger.resetManual( false );
            }
        }


        if( ovenDoor != null && cloudDetector != null ) {
            // The door counts as open above 0.7 of the slider's x. The flag makes the detector
            // change only when that threshold is crossed, not on every call.
            if( ovenDoor.sliderValue.x > 0.7f ) {
                if( ovenDoorIsOpen == false ) {
                    cloudDetector.detectNewClouds = true;
                    cloudDetector.MoveCloudsInDetector( true );
                    ovenDoorIsOpen = true;
                }
            } else {
                if( ovenDoorIsOpen == true ) {
                    cloudDetector.detectNewClouds = false;
                    cloudDetector.MoveCloudsInDetector( false );
                    ovenDoorIsOpen = false;
                }
            }
        }

        // Charging needs a cloud in the detector with the door closed. Opening the door or losing
        // the cloud drains progress at the same rate it fills.
        if( !ovenDoorIsOpen && chargingMotor ) {
            jacobsLadder.enabled = true;
            if( !chargingFinished ) {
                if( chargingProgress < 1 ) {
                    // With chargingSpeed 1 and steps of 0.02 seconds, progress reaches about 1
                    // after 50 calls. Once it is at least 1, the next call clamps it, starts the
                    // motor and sparks, and shows the teleport trigger.
                    chargingProgress += ( Time.deltaTime * chargingSpeed );
                } else {
                    chargingProgress = 1;
                    if( !energyOutEffect.isPlaying ) {
                        energyOutEffect.Play();
                    }
                    if( !motorAnimation.isPlaying ) {
                        motorAnimation.Play();
                    }
                    chargingFinished = true;
                    teleportTrigger.SetActive( true );
                    Debug.Log( "Fully Charged!" );
                    foreach( EffectAudio a in audioCableSparks ) {
                        a.Play();
                    }
                }
            }
        } else {
            jacobsLadder.enabled = false;
            if( !chargingFinished ) {
                if( chargingProgress > 0 ) {
                    chargingProgress -= ( Time.deltaTime * chargingSpeed );
                } else {
                    chargingProgress = 0;
                }
            }
        }

        // The bar stops updating once charging finishes, keeping the value from the call before.
        if( !chargingFinished && progressBar != null ) {
            progressBar.Progress = chargingProgress;
        }
    }

    public override void effectStart() {
        // Wraps Reset between the started and finished notifications.
        callOnEffectStarted();
        Reset();
        callOnEffectFinished();
    }

}
