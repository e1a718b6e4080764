/*
 * Counts down levelTime seconds from Start or from each scene load, and shows the remainder as
 * mm:ss while the debug menu is on. At zero it sets timeout and, if a level name is set, loads
 * that scene. pause freezes nowTime, and no method here sets counting back to true.
 */
using UnityEngine;

public class CountdownTimer : MonoBehaviour {
    public string lvlToChange;
    public int levelTime = 60;
    private int countDownSeconds;
    private float startTime;
    public float nowTime;
    public bool timeout;
    private bool counting = true;
    private bool showGui = true;

    void init()
    {
        countDownSeconds = levelTime;
        startTime = Time.time;
    }

    void OnLevelWasLoaded(int level)
    {
        init();
    }

    void Start()
    {
        init();
    }

	// Update is called once per frame
	void Update () {
        timeUpdate();
        float remainingSeconds = countDownSeconds - nowTime;
        // This check repeats every frame while the remainder is zero or below.
        if (remainingSeconds <= 0)
        {
            timeout = true;
            if(lvlToChange != string.Empty)
            {
                Application.LoadLevel(lvlToChange);
            }
        }
	}

    void timeUpdate()
    {
        if (counting)
        {
            nowTime = Time.time - startTime;
        }
    }

    public void pause()
    {
        counting = false;
    }

    public void enableGui(bool enable)
    {
        if(enable)
        {
            showGui = true;
        }
        else
        {
            showGui = false;
        }
    }

	void OnGUI()
	{
        if (!StartMenu.ShowDebugMenu) { return; }
        if (showGui)
        {
            timeUpdate();
            string timeString = getTimeString();
            GUI.Label(new Rect(Screen.width - 100, Screen.height - 50 , 100, 50), "time left: " + timeString);
        }
	}

    public string getTimeString()
    {
        float remainingSeconds = countDownSeconds - nowTime;
        // Rounding up keeps a partial second on screen; e.g. 59.2 s left becomes 60 and shows
        // 01:00, and 75.5 s becomes 76 and shows 01:16.
        int remainingSecondsInt = Mathf.CeilToInt(remainingSeconds);
        int secs = remainingSecondsInt % 60;
        int mins = remainingSecondsInt / 60;
        string timeString = string.Format("{0:00}:{1:00}", mins, secs);
        return timeString;
    }
}
