/*
 * Builds the closed outline of a rounded rectangle as a line mesh. UpdateMesh samples `segments`
 * points around a circle of radius cornerRadius and pushes each point outward into its quadrant's
 * corner. It then hands points, white colours and uniform thickness to the base line renderer's
 * CreateMesh and closes the line. The property setters clamp their inputs and mark the shape
 * dirty, but within this class the mesh is rebuilt only from Awake or ManualUpdate. UpdateColor
 * recolours a leading fraction of the built vertex colours.
 */
using UnityEngine;

public class FXRectangleRenderer : FXLineRenderer {
	
	private const float PI = 3.1415927f;

	[SerializeField]
	protected int _segments = 30;
	[SerializeField]
	protected float _width = 100f;
	[SerializeField]
	protected float _height = 100f;
	[SerializeField]
	protected float _cornerRadius = 10f;
	[SerializeField]
	protected float _thickness = 0.1f;

	protected bool dirty = true;

	Color32 defaultColor = new Color32(255, 255, 255, 0);

	public float width {
		get {
			return _width;
		}
		set {
			if (value < 0) {
				value = 0;
			}
			this._width = value;
			dirty = true;
		}
	}
	
	public float height {
		get {
			return _height;
		}
		set {
			if (value < 0) {
				value = 0f;
			}
			this._height = value;
			dirty = true;
		}
	}
	
	public float cornerRadius {
		get {
			return _cornerRadius;
		}
		set {
			if (value < 0) {
				value = 0;
			}
			this._cornerRadius = value;
			dirty = true;
		}
	}

	public float thickness {
		get {
			return _thickness;
		}
		set {
			if (value < 0) {
				value = 0;
			}
			this._thickness = value;
			dirty = true;
		}
	}
	
	public int segments {
		get {
			return _segments;
		}
		set {
			if (value <= 1) {
				value = 2;
			}
			this._segments = value;
			dirty = true;
		}
	}

	void Awake() {
		UpdateMesh ();
	}

	public virtual void ManualUpdate() {
		UpdateMesh();
	}
	
	protected override void UpdateMesh () {
		float progress = 0;

		Vector3[] controlVertexes 	= new Vector3[segments];
		Color32[] controlColors 	= new Color32[segments];
		float[] controlSizes 		= new float[segments];
		
		for (int i = 0; i < segments; i++) {
			
			// Progress runs from 0 to 1 inclusive, so the first and last samples land on the same
			// angle (0 and 2π). CloseLine then joins the ends.
			progress = (float)i / (float)(_segments - 1);

			controlVertexes [i] = DrawRectangle(_width * 0.5f, _height * 0.5f, progress);
			controlColors 		[i] = Color.white;
			controlSizes 	[i] = _thickness;
		}

		CreateMesh(1, controlVertexes, controlColors, controlSizes);

		CloseLine ();

		base.UpdateMesh ();
	}

	protected virtual Vector3 DrawRectangle(float width, float height, float progress) {

		Vector3 pos = Vector3.zero;
		float percent = progress * 2f * PI;
		
		pos.x = Mathf.Cos (percent) * cornerRadius;
		pos.y = Mathf.Sin (percent) * cornerRadius;
		
		// The sign of each coordinate picks the quadrant, so a circle point is shifted to that
		// corner's centre at (±(w−r), ±(h−r)). With half-width 50, half-height 50 and r 10, the
		// 45° sample becomes about (47.07, 47.07).
		pos.x += (width - cornerRadius) 	* Mathf.Sign (pos.x);
		pos.y += (height - cornerRadius) * Mathf.Sign (pos.y);

		return pos;
	}

	public virtual void UpdateColor(Color32 color, float progress) {
		// Counts the leading colours to set to `color`; the rest become transparent white. With 40
		// colours and progress 0.5, the first 20 are recoloured.
		int length 		= Mathf.Clamp(Mathf.RoundToInt(progress * _colors.Length), 0, _colors.Length);

		for (int i = 0; i < _colors.Length; i++) {
			if (i < length) {
				_colors[i] = color;
			} else {
				_colors[i] = defaultColor;
			}
		}

		_meshFilter.mesh.colors32 = _colors;
	}
}
