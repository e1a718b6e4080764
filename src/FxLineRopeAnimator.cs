/*
 * Simulates a 2D rope with Verlet integration and draws it through the inherited line mesh.
 * refresh splits the frame's deltaTime into sub-steps, integrates gravity and damping, then runs
 * constraint passes that pin the first point to handle1, and the last to handle2 when
 * useTwoHandles is set, while moving the handles in equal steps from their previous positions.
 * UpdatePositions copies the points into line arrays, puts z between the handles' z values and
 * rebuilds the mesh. Awake must run before refresh because it allocates the arrays sized by
 * pointCount and seeds the points.
 */
using UnityEngine;

/// <summary>
/// FX Line Rope Animator
/// </summary>
public class FxLineRopeAnimator : FXLineRenderer {
				
		public bool simulating = true;
		public bool useTwoHandles = true;
	
	
		//inspector vars
		[HideInInspector]
		public float stiffness = 0.995f;
		public int pointCount = 20;
		public float segmentRestLength = 0.1f;
		public float gravity = 9.81f;
		public float damping = 0.999f;
		public float constraintFactor = 1.05f;
	
		/// <summary>
		/// NaN means no step has run yet, so the first Integrate uses a time ratio of 1.
		/// </summary>
		protected float oldDt = float.NaN;
	
	    protected Vector3 oldHandle1Vector;
		protected Vector3 oldHandle2Vector;
		
		// timing
		public float timeMultiplier = 1f;
		public float minStepDuration = 0.02f;
		public int constraintIterations = 3;
		
		public Vector3 handle1Vector;		
		public Vector3 handle2Vector;
		protected bool isInFrustum;
				
		//inner rope data
		public Vector2[] points;
		/// <summary>
		/// Verlet keeps no velocity; it is implied by points minus oldPoints.
		/// </summary>
		public Vector2[] oldPoints;
		private Vector3[] linePoints = null;
		private Color32[] lineColors = null;
		private float[] lineSizes = null;
		
		/// <summary>
		/// If the handle distance changes by this much or more between frames, the rope is rebuilt
		/// between the handles.
		/// </summary>
		private float maxDistanceBeforeReinit = 1f;
		private float lastLineLength = 0.1f;
	
		//////////////////
		// lifecycle

		protected virtual void Awake() {
			linePoints = new Vector3[pointCount];
			lineColors = new Color32[pointCount];
			lineSizes = new float[pointCount];
			
			//default cache
			_transform = transform;
			
			//init rope data
			InitPositions();
			UpdatePositions();
		}
	
		public virtual void refresh() {					
						
			// Paused or near-zero frames leave the rope untouched.
			if (Time.timeScale <= 0 || Time.deltaTime <= 0.0001f) {
				return;
			}
			
			HasRopeLengthChanged();
			
			//time
			float dt = Time.deltaTime;
			// For example, dt 0.05 with minStepDuration 0.02 gives 3 sub-steps of about 0.0167 s
			// each.
			int timesteps = Mathf.CeilToInt(dt / minStepDuration);
			float newDt = dt / timesteps;
		
			//how much will the handles move between iterations?
			//calculate a change per iteration and add it when reaping constraints
			
			
			Vector3 h1Inc = (handle1Vector - oldHandle1Vector) / (float)(constraintIterations*timesteps);
			Vector3 h2Inc = (handle2Vector - oldHandle2Vector) / (float)(constraintIterations*timesteps);
			
			for (int n = 0; n < timesteps; n++) {
				Integrate(newDt);
				
				for (int i = 0; i < constraintIterations; i++)
                {
					oldHandle1Vector += h1Inc;
					oldHandle2Vector += h2Inc;
					SatisfyConstraints(oldHandle1Vector, oldHandle2Vector);
                }
			}
						
			UpdatePositions();
		}
		
		void HasRopeLengthChanged() {
			float newLineLength = Vector3.Distance(handle2Vector, handle1Vector);
			float diff = Mathf.Abs(newLineLength - lastLineLength);
			
			if(diff >= maxDistanceBeforeReinit) {
				InitPositions();
			}
			
			lastLineLength = newLineLength;		
		}

		public void setLength() {
			float dist = Vector3.Distance(handle2Vector, handle1Vector);
			// Spreads the handle distance over pointCount, so 2 units over 20 points gives 0.1.
			segmentRestLength = Mathf.Abs(dist)/pointCount;
		}

		public void setLength(float len) {
			segmentRestLength = Mathf.Abs(len)/pointCount;
		}

		public virtual void InitPositions() {
			//init rope data
			points = new Vector2[pointCount];
			oldPoints = new Vector2[pointCount];
		
			//initialize point position from endpoint to startpoint
			if (useTwoHandles)
		        for (int i = 0; i < points.Length; ++i)
		        {
		            // A straight blend from handle1 at index 0 toward handle2; with 20 points the
		            // last point sits at 19/20 of the way, and the Vector2 cast drops z.
		            oldPoints[i] = points[i] = (Vector2)((handle1Vector * (points.Length - i) + handle2Vector * i) / points.Length);
		        }
			else
				for(int i = 0; i < points.Length; i++) {
					// A rope with one handle hangs straight down from handle1, spaced at the rest
					// length.
					oldPoints[i] = points[i] = (Vector2) (handle1Vector + new Vector3(0,-1 * segmentRestLength * i,0));
				}
		
			//init
			oldHandle1Vector = handle1Vector;
			oldHandle2Vector = handle2Vector;
		}
	
		/////////////////////
		// rope updating
	
		public void UpdatePositions()
		{
			//fill point array
		    for (int i = 0; i < pointCount; ++i)
		    {
				// failback
				if(float.IsNaN(points[i].x))  {points[i].x = 0;}
				if(float.IsNaN(points[i].y)){points[i].y = 0;}
				
			    // The simulation is 2D, so z is interpolated between the handles' z values in the
			    // same way as the initial layout.
			    linePoints[i] = new Vector3(points[i].x, points[i].y, (handle1Vector.z * (points.Length - i) + handle2Vector.z * i) / pointCount);
				lineColors[i] = (Color32)Color.white;
				// Width tapers from 0.005 at the first point to just under 0.02 at the last.
				lineSizes[i] = Mathf.Lerp(0.005f, 0.02f, (float)i / pointCount);
		    }
			
			//create mesh
			CreateMesh(1, linePoints, lineColors, lineSizes);
			
			//update mesh
			UpdateMesh();
			
			//update static vars
			oldHandle1Vector = handle1Vector;
			oldHandle2Vector = handle2Vector;
		}

	    private void Integrate(float dt)
	    {		
	        Vector2 temp;
	        // Scales the implied velocity when the sub-step length changes, so a step of 0.01
	        // after 0.02 halves it.
	        float dtFactor = float.IsNaN(oldDt)?1:dt / oldDt;

	        //verlet
	        int i = points.Length;
	        // Gravity acts along Vector2.up with a negative factor, so points speed up toward -y.
	        Vector2 windDirection = Vector2.up;
	        float gravityTimesDtDt = -gravity * dt * dt;
	        while (i-- != 0)
	        {
	            temp.x = points[i].x;
	            temp.y = points[i].y;

	            points[i].x += damping * (points[i].x - oldPoints[i].x) * dtFactor + windDirection.x * gravityTimesDtDt;
	            points[i].y += damping * (points[i].y - oldPoints[i].y) * dtFactor + windDirection.y * gravityTimesDtDt;

	            oldPoints[i].x = temp.x;
	            oldPoints[i].y = temp.y;
	        }

	        // the pins fly around out of control, so fix them.
	        Vector2 old0 = points[0];

	        int last = points.Length - 1;
	        float i_stiffness = 0.5f * (1f - stiffness);
	        for (i = 1; i < last; i++)
	        {
	            temp.x = points[i].x;
	            temp.y = points[i].y;

	            points[i].x = points[i].x * stiffness + (old0.x + points[i + 1].x) * (i_stiffness);
	            points[i].y = points[i].y * stiffness + (old0.y + points[i + 1].y) * (i_stiffness);

	            old0.x = temp.x;
	            old0.y = temp.y;
	        }
				
			//update static var
			oldDt = dt;
	    }
	
	
	    private void SatisfyConstraints(Vector3 newHandle1, Vector3 newHandle2)
	    {
	        points[0] = (Vector2)newHandle1;

	        float stretch = 0;
	        int c = points.Length - 1;

			{
		        Vector2 delta = new Vector2(0, 0);
		        float distance = 0;
		        float diff = 0;

		        for (int i = 0; i < c; i++)
		        {
		            delta.x = points[i + 1].x - points[i].x;
		            delta.y = points[i + 1].y - points[i].y;

		            distance = Mathf.Sqrt(delta.x * delta.x + delta.y * delta.y);

		            // diff is the share of the segment beyond its rest length: a length of 0.12
		            // against a rest of 0.1 gives 1/6, so delta becomes the excess vector.
		            diff = (distance - segmentRestLength) / distance;

		            delta.x *= diff;
		            delta.y *= diff;

		            // stretch splits the correction between the two points; on the first segment
		            // it is 0, so the pinned point 0 stays put and point 1 takes the whole
		            // correction, scaled by constraintFactor.
		            points[i].x += constraintFactor * stretch * delta.x;
		            points[i].y += constraintFactor * stretch * delta.y;

		            points[i + 1].x -= constraintFactor * (1.0f - stretch) * delta.x;
		            points[i + 1].y -= constraintFactor * (1.0f - stretch) * delta.y;

		            // Later segments split the correction 0.5 each, except the last when the far
		            // end is pinned: stretch 1 puts all of it on the inner point.
		            stretch = useTwoHandles && (i + 2 == points.Length-1) ? 1 : 0.5f;
		        }
			}

			if(useTwoHandles) {
	        	points[c] = (Vector2)newHandle2;
			}
	    }

		/// <summary>
		/// Yellow marks previous positions and green the current ones, drawn from the stored 2D
		/// values with z at 0.
		/// </summary>
		public virtual void OnDrawGizmosSelected() {
			Gizmos.color = Color.yellow;
			foreach(Vector2 point in oldPoints) {
				Vector3 pos3 = point;
				Gizmos.DrawWireSphere(pos3, 0.05f);
			}

			Gizmos.color = Color.green;
			foreach(Vector2 point in points) {
				Vector3 pos3 = point;
				Gizmos.DrawWireSphere(pos3, 0.05f);
			}
		}
};
