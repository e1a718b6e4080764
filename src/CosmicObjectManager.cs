/*
 * Moves a spawned object toward the camera along z each frame, spinning it and growing its
 * collider as it nears. Once z drops below 0, it removes itself from the spawner's list and
 * destroys itself.
 */
using UnityEngine;

public class CosmicObjectManager : MonoBehaviour
{
    public GameObject colider;
    public tk2dSprite sprite;
    public float currentSpeed;
    public float rotationSpeed;
    public float maxDistance = 20.0f;
    public float maxSize = 10;
    public float blackUntilDist = 18;

    void Awake()
    {
        // The starting z replaces the inspector distance, so size grows from 0 at spawn.
        maxDistance = transform.position.z;
    }

    void Update()
    {
        transform.position -= new Vector3(0,0, currentSpeed * Time.deltaTime);
        //prosel kolem
        if(transform.position.z < 0)
        {
            Debug.Log("objekt proletl k nule a nenarazil");
            CosmicObjectSpawner.removeObject(gameObject);
            GameObject.Destroy(gameObject);
            return;
        }
        
        transform.Rotate(new Vector3(0,0, rotationSpeed * Time.deltaTime));
        float size = dist2Size(transform.position.z);
        Vector3 vel = new Vector3(size, size, 1);
        colider.transform.localScale = vel;
    }

    float dist2Size(float dist)
    {
        // E.g. spawned at z 20 and now at z 5 gives 0.75, so the size is 7.5 with maxSize 10.
        float moved = (maxDistance - dist) / maxDistance;
        float size = Mathf.Lerp(0, maxSize, moved);
        return size;
    }

    void darkenSprite(float dark)
    {
        Color novy = new Color(dark, dark, dark, 1);
        sprite.color = novy;
    }
}
