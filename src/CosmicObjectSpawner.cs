/*
 * Runs a space sequence through static state that Awake copies from inspector fields. FixedUpdate
 * spawns moons at random points in the spawn sector until the moon quota is used, then spawns a
 * planet, which switches on planet mode. Spawned objects are parented under space, and moons are
 * tracked in objekty, from which the object manager removes them when they pass the camera. In
 * planet mode spawning stops, and the cockpit shake grows as the planet nears; the camera rotator
 * also starts, tilt control is switched off and the cockpit GUI is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CosmicObjectSpawner : MonoBehaviour
{
    public int maxNumObject0 = 3;
    public static int maxNumObject;
    public float spawnInterval0 = 3;
    public static float spawnInterval;
    public float spawnIntervalPlanet0 = 5.0f;
    public static float spawnIntervalPlanet;
    public static float lastlySpawned;
    public static int maxNumMoons;
    public int maxNumMoons0;
    public static int numMoons;
    public static GameObject moonPrefab;
    public GameObject moonPrefab0;
    public static GameObject planetPrefab;
    public GameObject planetPrefab0;
    public static GameObject spawnSector;
    public GameObject spawnSector0;
    public static GameObject space;
    public GameObject space0;

    public static ObjectShaker cockpitShakerZang;
    public static ObjectShaker cockpitShaker;
    public static GravityByAccelerometer gravityAcceleromater;
    public static GUICockpit cockpitGui;
    public GameObject cockpit0;

    public static float shakePower;
    public float shakePower0;

    public static List<GameObject> objekty;


    public static GameObject planeta;
    public static bool planetMode;
    public static float maxSpeed;
    public float maxSpeed0;

    public static CosmicObjectSpawner instance = null;
    public static CosmicObjectSpawner Instance
    {
        get
        {
            return instance;
        }
    }

    void  Awake()
    {
        Debug.Log("awakuji cosmic spawner!");
        instance = this;

        objekty = new System.Collections.Generic.List<UnityEngine.GameObject>();
        maxNumObject = maxNumObject0;
        spawnInterval = spawnInterval0;
        spawnIntervalPlanet = spawnIntervalPlanet0;
        lastlySpawned = Time.time;
        maxNumMoons = maxNumMoons0;
        planetMode = false;
        numMoons = 0;

        space = space0;
        moonPrefab = moonPrefab0;
        planetPrefab = planetPrefab0;
        spawnSector = spawnSector0;
        // The cockpit needs at least two ObjectShaker components: the first one found drives the
        // distance-scaled shake, and the second is started once when the planet appears.
        cockpitShaker = cockpit0.GetComponent<ObjectShaker>();
        ObjectShaker[] shakers = cockpit0.GetComponents<ObjectShaker>();
        cockpitShakerZang = shakers[1];
        cockpitGui = cockpit0.GetComponent<GUICockpit>();
        gravityAcceleromater = Camera.main.GetComponent<GravityByAccelerometer>();
        shakePower = shakePower0;
        // The inspector value is overwritten, so maxSpeed is always 20.
        maxSpeed0 = 20;
        maxSpeed = maxSpeed0;
    }

    void FixedUpdate()
    {
        if (planetMode)
        {
            if (planeta == null)
            {
                return;
            }
            // Shake grows as the planet's z falls; e.g. at z 5 with shakePower 0.1 the magnitude
            // is 15 * 0.1 = 1.5.
            float remains = 20 - planeta.transform.position.z;
            float newMagnitude = remains * CosmicObjectSpawner.shakePower;
            cockpitShaker.setMagnitude(newMagnitude);
            return;
        }
        // A moon needs the interval to have passed, room in objekty and quota left. numMoons
        // counts every moon ever spawned, not only live ones, so once it equals maxNumMoons only
        // the planet branch can fire, after spawnIntervalPlanet.
        if((lastlySpawned + spawnInterval) < Time.time && (objekty.Count < maxNumObject) && (numMoons < maxNumMoons))
        {
            spawnMoon();
            lastlySpawned = Time.time;
        }
        else if ((lastlySpawned + spawnIntervalPlanet) < Time.time && (numMoons == maxNumMoons))
        {
            spawnPlanet();
            lastlySpawned = Time.time;
        }
    }

    static Vector3 randomSpawnPoint()
    {
        Vector3 sectorPos = spawnSector.transform.position;
        Vector3 sectorVel = spawnSector.transform.localScale;
        // Adds a uniform random offset within the sector's scale, centred on its position; z stays
        // the sector's own.
        sectorPos.x += (-sectorVel.x / 2.0f) + sectorVel.x * Random.value;
        sectorPos.y += (-sectorVel.y / 2.0f) + sectorVel.y * Random.value;

        return sectorPos;
    }

    public static void spawnMoon()
    {
        Vector3 point = randomSpawnPoint();
        GameObject moon = (GameObject)GameObject.Instantiate(moonPrefab, point, Quaternion.identity);
        CosmicObjectManager manager = moon.GetComponent<CosmicObjectManager>();
        manager.currentSpeed = 10;
        manager.rotationSpeed = Random.value * 5;
        numMoons++;
        moon.transform.parent = space.transform;
        objekty.Add(moon);
    }

    public static void spawnPlanet()
    {
        // The planet spawns at the sector centre and is not added to objekty, so moveObjects does
        // not shift it.
        Vector3 point = spawnSector.transform.position;
        GameObject planet = (GameObject)GameObject.Instantiate(planetPrefab, point, Quaternion.identity);
        CosmicObjectManager manager = planet.GetComponent<CosmicObjectManager>();
        manager.currentSpeed = 10;
        manager.rotationSpeed = Random.value * 5;
        gravityAcceleromater.naklonAktivni = false;
        planet.transform.parent = space.transform;

        planeta = planet;
        planetMode = true;

        ObjectRotator rotator = Camera.main.GetComponent<ObjectRotator>();
        rotator.start();

        cockpitShaker.start();
        cockpitShaker.setTimeout(0);
        
        cockpitShakerZang.start();
        cockpitGui.disable();
    }

    public static void removeObject(GameObject obj)
    {
        objekty.Remove(obj);
    }

    /// <summary>
    /// Shifts every tracked moon by the same offset.
    /// </summary>
    public static void moveObjects(Vector3 to)
    {
        foreach(GameObject objekt in objekty)
        {
            objekt.transform.position += to;
        }
    }
}
