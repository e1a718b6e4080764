/*
 * Tracks what a movable plate holds and shows it. Rain turns an empty plate to water, a soap drop
 * turns it to soap, and adding the missing one of the two turns either into bubbles with foam
 * particles and sound. Collisions count only while a dispatch receiver, registered over the
 * plate's movement range, has it enabled. effectStart empties the plate and puts it back where it
 * began.
 */
using UnityEngine;

public class PlateController : ResetterBase {
    public enum Obsah { empty, water, soap, bubbles };
    public Obsah obsah;
    /// <summary>
    /// Lets rain change the contents once per reset. It is cleared after the first rainfall and set
    /// again only by effectStart.
    /// </summary>
    public bool WaterCheck = true;

    public EffectAudio audioPena;
    public EffectAudio audioKapkaMydla;

    public MeshFilter indicatorObsahu;

    public Mesh meshVoda;
    public Mesh meshMydlo;

    public ParticleSystem particlesPena;

    public Vector3 startPos;
    public Quaternion startRot;

    public ObjectFingerMoverGrav wholePlate;

    protected Collider _collider;
    protected bool isInFrustum;

    protected CentralDispatchReceiver receiver;
    protected Bounds bounds = new Bounds( Vector3.zero, Vector3.one );


    void Awake() {
        _collider = GetComponent<Collider>();
        startPos = wholePlate.transform.position;
        startRot = wholePlate.transform.rotation;

        audioPena.Stop();

        bounds = new Bounds();
        // The region spans the plate's movement range around its anchor, with z from -0.5 to 0.5.
        // Expand then adds 0.5 to each size, so anchor (0,0,0), min (-2,-1) and max (2,1) give
        // size (4.5, 2.5, 1.5).
        Vector3 min = wholePlate.anchorMinMax + new Vector3( wholePlate.min.x, wholePlate.min.y, -0.5f );
        Vector3 max = wholePlate.anchorMinMax + new Vector3( wholePlate.max.x, wholePlate.max.y, 0.5f );
        bounds.SetMinMax( min, max );
        bounds.Expand( 0.5f );
        receiver = CentralDispatch.Add( new CentralDispatchReceiver( this, bounds ) );
        receiver.OnRecieverEnable += new CentralDispatchReceiver.OnReceiverEnableDelegate( DistpachOnEnable );
        receiver.OnRecieverDisable += new CentralDispatchReceiver.OnReceiverDisableDelegate( DistpachOnDisable );

        // Starts with the collider off until the receiver enables it.
        DistpachOnDisable();
    }

    void OnDestroy() {
        receiver.OnRecieverEnable -= new CentralDispatchReceiver.OnReceiverEnableDelegate( DistpachOnEnable );
        receiver.OnRecieverDisable -= new CentralDispatchReceiver.OnReceiverDisableDelegate( DistpachOnDisable );
        receiver.Destroy();
        receiver = null;
    }

    void DistpachOnEnable() {
        _collider.enabled = true;
        isInFrustum = true;
    }

    void DistpachOnDisable() {
        _collider.enabled = false;
        isInFrustum = false;
    }


    public override void effectStart() {
        callOnEffectStarted();
        obsah = Obsah.empty;
        WaterCheck = true;
        audioPena.Stop();
        changeShownObsah();
        wholePlate.transform.position = startPos;
        wholePlate.transform.rotation = startRot;
        callOnEffectFinished();
    }

    public void changeShownObsah() {

        if( particlesPena != null ) {
            // Bubbles keep the water mesh and add foam, while any other contents stop and clear
            // the foam.
            if( obsah == Obsah.bubbles ) {
                particlesPena.Play();
                audioPena.Play();
            } else {
                particlesPena.Stop();
                particlesPena.Clear();
            }
        }
        if( meshVoda != null )
            if( obsah == Obsah.bubbles || obsah == Obsah.water ) {
                indicatorObsahu.mesh = meshVoda;
            }
        if( meshMydlo != null )
            if( obsah == Obsah.soap ) {
                indicatorObsahu.mesh = meshMydlo;
            }

        if( obsah == Obsah.empty ) {
            indicatorObsahu.mesh = null;
        }

    }


    void OnTriggerStay( Collider other ) {
        if( isInFrustum == false ) {
            return;
        }

        // Only the first rain contact after a reset counts: an empty plate becomes water, a soap
        // plate becomes bubbles, and water or bubbles stay as they are.
        if( ( WaterCheck ) && ( other.gameObject.GetComponent<Rain>() ) && ( enabled == true ) ) {
            if( obsah == Obsah.empty )
                obsah = Obsah.water;
            if( obsah == Obsah.soap )
                obsah = Obsah.bubbles;
            WaterCheck = false;
            changeShownObsah();
        }
    }
    void OnTriggerEnter( Collider other ) {
        // Every soap drop counts, unlike rain. Empty becomes soap, water becomes bubbles, and the
        // drop sound plays even when the contents do not change.
        if( other.gameObject.CompareTag( "Kapka-Mydla" ) ) {
            if( obsah == Obsah.empty )
                obsah = Obsah.soap;
            if( obsah == Obsah.water )
                obsah = Obsah.bubbles;

            audioKapkaMydla.Play();

            changeShownObsah();
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube( bounds.center, bounds.size );
    }

}
