/*
 * Animates a billboard line through a small state machine driven from the central dispatch's late
 * update. In Awake, saveControlPoints snapshots the line's control points and records each point's
 * cumulative distance along the line, normalized to 0..1; this snapshot is the base for every
 * later animation. setThin narrows the points to the konecnaSirka curve and then expands them back
 * toward the saved sizes over expandTime, after which the line waves. While the line is expanding
 * or waving, a wheel's rotation ratio blends the sizes toward the curve. startShrink collapses the
 * points toward the first one over shrinkTime. Each late update ends with line.ManualUpdate.
 */
using UnityEngine;

public class ObjectGumShrinker : MonoBehaviour
{
    public enum State
    {
        thin,
        expanding,
        waving,
        shrinking,
        stopped
    }

    public WheelRotator wheel;
    public LineBillboardRenderer line;
    public State state = State.stopped;

    public bool oneWay = true;
    public float waveAmplitude = 0.05f;
    public AnimationCurve konecnaSirka = new AnimationCurve();
    public float shrinkTime = 0.2f;
    public float expandTime = 0.2f;


    protected float rotationRation;
    protected float startStateTime;
    /// <summary>
    /// Copies of the control points taken in Awake; every animation below is computed from these
    /// rather than from the current points.
    /// </summary>
    protected LineSegment[] startSegnemts;
    /// <summary>
    /// Cumulative length up to each point divided by the total length, so the first entry is 0 and
    /// the last is 1.
    /// </summary>
    protected float[] segmentDistances;
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    private CentralDispatchReceiver receiver;

	void Awake()
	{
        saveControlPoints();
        if (wheel != null)
        {
		    rotationRation = wheel.getRotationRatio();
            newDestination();
        }
        // Whatever newDestination did above, the line stays idle until setThin or startShrink is
        // called.
        state = State.stopped;

        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, bounds));
        receiver.OnRecieverLateUpdate += new CentralDispatchReceiver.OnReceiverLateUpdateDelegate(DispatchOnLateUpdate);
	}

    void OnDestroy()
    {
        receiver.OnRecieverLateUpdate -= new CentralDispatchReceiver.OnReceiverLateUpdateDelegate(DispatchOnLateUpdate);
        receiver.Destroy();
        receiver = null;
    }

    public void reset()
    {
        rotationRation = 0;
        state = State.stopped;
    }

    private void DispatchOnLateUpdate()
    {
        if (state == State.expanding)
        {
            updateExpansion();
            // updateExpansion has already run this frame with its ratio clamped to 1, so the saved
            // sizes are fully restored when waving begins.
            if (startStateTime + expandTime < Time.time)
            {
                state = State.waving;
            }
        }
        if (wheel != null && state != State.stopped && state != State.shrinking)
        {
            animateWave();

            if (newDestination())
            {
                updateWheelWidth();
            }
        }
        if (state == State.shrinking)
        {
            updateShrinking();
        }
        line.ManualUpdate();
    }
	
    protected virtual bool newDestination()
    {
        float rotRatio = wheel.getRotationRatio();
        // Example with oneWay set: if the last ratio is 0.4, a new 0.3 is ignored, while 0.5 is
        // stored and returns true.
        if ((oneWay && rotRatio >= rotationRation) || (!oneWay && rotRatio != rotationRation))
        {
			rotationRation = rotRatio;
            return true;
        }
        return false;
	}

    protected void animateWave()
    {
        // The first point and the last two keep their saved height; every other point is offset by
        // a sine of time shifted by its normalized distance.
        for (int i = 1; i < line.controlPoints.Length-2; i++)
        {
            float ypos = startSegnemts[i].position.y;
            ypos += Mathf.Sin(Time.time  + segmentDistances[i]) * waveAmplitude;
            line.controlPoints[i].position.y = ypos;
        }
    }

    protected void updateWheelWidth()
    {
        for (int i = 0; i < line.controlPoints.Length; i++)
        {
            // At rotation ratio 0 each size equals the saved one; at 1 it matches the curve.
            float size = konecnaSirka.Evaluate(segmentDistances[i]);
            line.controlPoints[i].size = Mathf.Lerp(startSegnemts[i].size, size, rotationRation);
        }
    }

    protected void saveControlPoints()
    {
        startSegnemts = new LineSegment[line.controlPoints.Length];
        segmentDistances = new float[line.controlPoints.Length];

        float totalDistance = 0;

        for (int i = 0; i < line.controlPoints.Length; i++)
        {
            startSegnemts[i] = new LineSegment(line.controlPoints[i]);

            float actualDistance = Vector3.Distance(line.controlPoints[Mathf.Max(i - 1, 0)].position, line.controlPoints[i].position);
            
            totalDistance += actualDistance;
            segmentDistances[i] = totalDistance;
        }

        //normalization of segmentDistances
        for (int i = 0; i < line.controlPoints.Length; i++)
        {
            segmentDistances[i] = segmentDistances[i] / totalDistance;
        }
    }

    protected void restoreControlPoints()
    {
        for (int i = 0; i < startSegnemts.Length; i++)
        {
            line.controlPoints[i] = new LineSegment(startSegnemts[i]);
        }
    }

    public void setThin()
    {
        state = State.thin;
        restoreControlPoints();

        for (int i = 1; i < line.controlPoints.Length; i++)
        {
            float size = konecnaSirka.Evaluate(segmentDistances[i]);
            line.controlPoints[i].size = size;

        }
        line.ManualUpdate();
        startExpand();
    }

    public void startShrink()
    {
        startStateTime = Time.time;
        state = State.shrinking;
        // Only the last point's size is zeroed at once; positions then slide over time in
        // updateShrinking.
        line.controlPoints[line.controlPoints.Length - 1].size = 0;
    }

    public void startExpand()
    {
        startStateTime = Time.time;
        state = State.expanding;
    }

    public void updateShrinking()
    {
        float ratio = (Time.time - startStateTime) / shrinkTime;
        ratio = Mathf.Clamp01(ratio);

        for (int i = 1; i < line.controlPoints.Length; i++)
        {
            // At ratio 0.5 each point sits halfway between its saved position and the saved first
            // point.
            line.controlPoints[i].position = Vector3.Lerp(startSegnemts[i].position, startSegnemts[0].position, ratio);
        }
    }

    public void updateExpansion()
    {
        float ratio = (Time.time - startStateTime) / expandTime;
        ratio = Mathf.Clamp01(ratio);

        for (int i = 1; i < line.controlPoints.Length; i++)
        {
            float size = konecnaSirka.Evaluate(segmentDistances[i]);
            // Sizes start at the curve value when the ratio is 0 and return to the saved sizes
            // when it reaches 1.
            line.controlPoints[i].size = Mathf.Lerp(size, startSegnemts[i].size, ratio);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

}
