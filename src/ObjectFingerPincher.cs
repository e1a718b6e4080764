/*
 * Splits the object into two splitPrefab clones. A split happens when a second touch lands on it
 * while a first finger is held, or on a double tap within minTapTime seconds. The held finger's
 * position is tracked in mrakPos1, in world space at mrak's depth. A split places both clones
 * under mrak's parent and copies the anchor range into each. It also gives each clone a finger,
 * pairs their slucovac objects, reports the split through callOnCloudSplit and destroys mrak's
 * movableObject.
 */
using UnityEngine;

public class ObjectFingerPincher : TouchButton {
    public GameObject movableObject;
    public GameObject splitPrefab;
    public Vector3 mrakPos1;
    public CloudController mrak;

    private float lastTapTime = 0;
    private float minTapTime = 0.5f;
    
    public override void Awake() {
        // base.Awake subscribes finger down and up. Move and tap are added here and removed in
        // OnDestroy.
        this.useGUILayout = false;
        lastTapTime = 0;
        base.Awake();
        FingerGestures.OnFingerMove += onFingerMove;
        FingerGestures.OnFingerTap += onFingerTap;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        FingerGestures.OnFingerMove -= onFingerMove;
        FingerGestures.OnFingerTap -= onFingerTap;
    }

    protected virtual void onFingerTap(int finger, Vector2 coords)
    {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                // Two hit taps at most 0.5 s apart count as a double tap. For example, taps at 3.2
                // s and 3.6 s split, but 3.2 s and 3.8 s do not.
                if (Time.time - lastTapTime <= minTapTime)
                {
                    splitMrakOneFinger(coords, finger);
                }
                // Updated after every hit tap, so a third quick tap is compared with the second
                // one.
                lastTapTime = Time.time;                
            }
        }
    }

    protected override void onFingerDown(int finger, Vector2 coords)
    {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit))
        {
            if (colider == hit.collider.gameObject)
            {
                // The first hit claims the finger. Any later hit while a finger is held splits
                // between the held point and the new one.
                if (fingerDown == -1)
                {
                    fingerDown = finger;
                    mrakPos1 = getWorldPoint(coords);
                }
                else
                {
                    Vector3 mrakPos2 = getWorldPoint(coords);
                    splitMrak(mrakPos1, mrakPos2, finger);
                }
            }
        }
    }
    /// <summary>
    /// The two clones sit 0.3 units left and right of the tap point. The -1 means the second clone
    /// gets no finger.
    /// </summary>
    protected void splitMrakOneFinger(Vector2 coords, int finger)
    {
        mrakPos1 = getWorldPoint(coords);
        mrakPos1.x -= 0.3f;
        Vector3 mrakPos2 = getWorldPoint(coords);
        mrakPos2.x += 0.3f;
        splitMrak(mrakPos1, mrakPos2, -1);
    }

    /// <summary>
    /// The first clone takes the held finger and the second takes the finger passed in, so each
    /// finger can drag one half. setFinger is called again after the split callback and the
    /// deletion.
    /// </summary>
    protected void splitMrak(Vector3 pos1, Vector3 pos2,int finger)
    {
        CloudController mr1 = gameObject.GetComponent<CloudController>();

        GameObject newMrak0 = spawnMrak(pos1);
        CloudController mr0 = newMrak0.GetComponent<CloudController>();
        SlucovacMraku sm0 = mr0.slucovac;
        mr0.copyAnchor(mr1);
        mr0.refreshBounds();
        mr0.setFinger(fingerDown);


        GameObject newMrak1 = spawnMrak(pos2);
        CloudController mr1b = newMrak1.GetComponent<CloudController>();
        SlucovacMraku sm1b = mr1b.slucovac;
        mr1b.copyAnchor(mr1);
        mr1b.refreshBounds();
        mr1b.setFinger(finger);
        Debug.Log("split fingerDown: current: " + finger + " secondOne: " + fingerDown);
        // Each slucovac is handed the other one through podminActivator.
        sm0.podminActivator(sm1b);
        sm1b.podminActivator(sm0);

        mrak.callOnCloudSplit(mr0, mr1b);
        deleteMrak(mrak.gameObject);
        Debug.Log("[mraky split]");
        mr0.setFinger(fingerDown);
        mr1b.setFinger(finger);
    }

    protected virtual void onFingerMove(int finger, Vector2 coords)
    {
        if (finger == fingerDown)
        {
            mrakPos1 = getWorldPoint(coords);
        }
    }

    protected GameObject spawnMrak(Vector3 pos)
    {
        GameObject newMrak = (GameObject)Instantiate(splitPrefab, pos, Quaternion.identity);
        newMrak.transform.parent = mrak.transform.parent;
        return newMrak;
    }

    protected void deleteMrak(GameObject go)
    {
        Destroy(mrak.movableObject);
    }

    protected Vector3 getWorldPoint(Vector2 coords)
    {
        Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
        
        // ScreenToWorldPoint needs a distance from the camera. The z gap matches it only when the
        // camera looks straight along z.
        float zDif = mrak.transform.position.z - cam.gameObject.transform.position.z;
        Vector3 vectorPoint = cam.ScreenToWorldPoint(new Vector3(coords.x, coords.y, zDif));
        
        return vectorPoint;
    }

    void OnDrawGizmos()
    {
        // The tracked point is drawn only while a finger is held.
        if (fingerDown != -1)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(mrakPos1, 0.1f);
        }
    }
}
