/*
 * Loads the scene named by the persistent LvlToLoad object asynchronously and exposes its progress
 * through the indicator interface. Start resets the indicator, lowers background loading priority,
 * waits 1.2 seconds, then starts the load. Update forwards the operation's progress to
 * onValueChanged every frame, and getVal, getMin and getMax report it against a range of 0 to 0.9.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour, Indicable {

    //Simple class for loading a new lvl
    public bool autostart = true;
    public bool additive = true; //if true levels will be loaded additively(means there will be as much levels as many LevelLoaders there are) else type will be ignore and level will be loaded with LoadLevelAsync
    public bool destroyWhenDone;

       public bool playOnLoad = true;
    public string movieFileName;

    public Color bgColor = Color.black;

    protected string level;
    protected AsyncOperation loading;

    public event onValueChangedHandler onValueChanged;
    public event onMinMaxChangedHandler onMinMaxChanged;

    private bool videoPlayed = false;

    public void PlayVideo()
    { }
	
	public IEnumerator Start () {
        if (playOnLoad && !videoPlayed)
        {
            videoPlayed = true;
            PlayVideo();
        }

        // When no LvlToLoad exists, level stays null and no load is started.
        LvlToLoad lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
        if (lvlToLoad != null)
        {
            level = lvlToLoad.levelToLoad;
        }
        
        if (onValueChanged != null)
        {
            onValueChanged(0.0f);
        }
	    Application.backgroundLoadingPriority=ThreadPriority.Low;

        yield return new WaitForSeconds(1.2f);
        if (level != null)
        {
            loading = Application.LoadLevelAsync(level);
        }
        // Waits until the operation completes, after which Start ends.
        yield return loading;
	}

    /// <summary>
    /// Starts an additive or single load per the additive flag and reports progress every frame
    /// until it is done. The operation is local, so getVal and Update never see it.
    /// </summary>
    public IEnumerator loadLvl()
    {
        AsyncOperation loading;
        if (additive)
        {
            loading = Application.LoadLevelAdditiveAsync(level);
        }
        else {
            loading = Application.LoadLevelAsync(level);
        }
        while (!loading.isDone)
        {
            Debug.Log("loading..."+loading.progress);
            if (onValueChanged != null)
            {
                onValueChanged(loading.progress);
            }
            yield return null;
        }
        yield return null;
    }

    void Update() {
        if (loading != null && onValueChanged != null)
        {
            onValueChanged(loading.progress);
        }
    }

    public float getVal()
    {
        if (loading != null)
        {
            return loading.progress;
        }
        return 0;
    }

    public float getMax()
    {
        return .9f;
    }

    public float getMin()
    {
        return 0;
    }

    public bool isIndicable()
    {
        return true;
    }
 }
