/*
 * When the static OPTIMIZE flag is set before Start, finds the scene's rigidbodies and adds a
 * RigidBodyController to each. Each controller is given its rigidbody, the non-trigger colliders
 * among that body's children, and their combined axis-aligned bounds. OPTIMIZE is false by
 * default, so nothing happens unless other code sets it first.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindRigidBodiesAddController : MonoBehaviour
{
    private Rigidbody[] rigidBodies;
    public static bool OPTIMIZE = false;

    public void Start()
    {
        if (OPTIMIZE) UpdateControllers();
    }

    private void UpdateControllers()
    {
        // FindObjectsOfType returns only active objects, so rigidbodies on inactive objects get no
        // controller.
        rigidBodies = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));

        Rigidbody rb;
        Collider[] colliders;
        List<Collider> collidersList = new List<Collider>();
        Collider col;

        RigidBodyController controller;

        // A single Bounds value is reused for every body; SetMinMax overwrites it each time, and
        // because Bounds is a struct, each controller receives its own copy.
        Bounds bound = new Bounds(Vector3.zero, Vector3.zero);

        int i;
        int j = 0;
        int rgsLength = rigidBodies.Length;

        if (rigidBodies == null) return;

        for (i = 0; i < rgsLength; i++)
        {
            rb = rigidBodies[i];
            if (rb == null) return;

            collidersList.Clear();

            controller = rb.gameObject.AddComponent(typeof(RigidBodyController)) as RigidBodyController;
            controller.rigidbody = rb;
            colliders = rb.gameObject.GetComponentsInChildren<Collider>();

            int clength;
            bool boundSet = false;

            // These zero starting values are replaced by the first non-trigger collider found;
            // boundSet marks that this has happened.
            Vector3 minimum = Vector3.zero;
            Vector3 maximum = Vector3.zero;

            if (colliders != null)
            {
                clength = colliders.Length;
                j = 0;

                for (; j < clength; j++)
                {
                    col = colliders[j];
                    if (col == null) continue;
                    if (col.isTrigger) continue;

                    // The box grows axis by axis to enclose each collider; for example, colliders
                    // spanning x 0..1 and x 2..3 give x 0..3.
                    if (!boundSet)
                    {
                        minimum = col.bounds.min;
                        maximum = col.bounds.max;
                        boundSet = true;
                    }
                    else
                    {
                        if (col.bounds.min.x < minimum.x) minimum.x = col.bounds.min.x;
                        if (col.bounds.min.y < minimum.y) minimum.y = col.bounds.min.y;
                        if (col.bounds.min.z < minimum.z) minimum.z = col.bounds.min.z;

                        if (col.bounds.max.x > maximum.x) maximum.x = col.bounds.max.x;
                        if (col.bounds.max.y > maximum.y) maximum.y = col.bounds.max.y;
                        if (col.bounds.max.z > maximum.z) maximum.z = col.bounds.max.z;
                    }

                    collidersList.Add(col);
                }

                // If there are no non-trigger colliders, min and max stay at zero, so the
                // controller gets a zero-size bound at the origin and an empty collider array.
                bound.SetMinMax(minimum, maximum);
                controller.bounds = bound;
                controller.colliders = collidersList.ToArray();
            }
        }
    }


}
