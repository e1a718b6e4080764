/*
 * Loads another scene when a Player-tagged collider enters this trigger. The load happens at once,
 * or, when delay is positive, in Update once delay seconds have passed since the entry. With
 * saveManager set, the object named gameManager is kept across the load.
 */
using UnityEngine;

public class ChangeLevel : MonoBehaviour {
    public string newLevel;
    public float delay = 0;
    public bool activated = false;
    private float timeFrom;
    public bool saveManager = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Fires once, delay seconds after the recorded entry; clearing activated first keeps later
        // frames from loading again.
        if(activated && ((timeFrom+delay) <= Time.time))
        {
            activated = false;
            changeLvl();
        }
	}

    void OnTriggerEnter( Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if(delay > 0)
            {
                // A second entry while waiting does not restart the countdown.
                if(!activated)
                {
                    activated = true;
                    timeFrom = Time.time;
                }
            }
            else
            {
                changeLvl();
            }
        }
    }

    void changeLvl()
    {
        Debug.Log("level chage: " + this.name);
        // With an empty level name only the log line runs.
        if (newLevel != string.Empty)
        {
            if(saveManager)
            {
                GameObject manager = GameObject.Find("gameManager");
                GameObject.DontDestroyOnLoad(manager);
            }
            Application.LoadLevel(newLevel);
        }
    }
}
