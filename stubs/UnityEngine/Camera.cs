// Stand-in for UnityEngine.Camera: real projection maths (perspective and orthographic) for the point conversions; Render draws nothing.
namespace UnityEngine
{
	public enum TransparencySortMode { Default, Orthographic }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public TransparencySortMode transparencySortMode;

		// Unity 4 names.
		public float fov { get { return fieldOfView; } }
		public float near { get { return nearClipPlane; } }
		public bool isOrthoGraphic { get { return orthographic; } }

		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
		}
		// Camera space looks down -Z; scale is ignored.
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		// z of a viewport or screen point is the distance in front of the camera, in world units.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector3 n = projectionMatrix.MultiplyPoint(c);
			return new Vector3(n.x * 0.5f + 0.5f, n.y * 0.5f + 0.5f, -c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 c = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * c;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		public void Render() { }

		// The first enabled camera tagged MainCamera on an active object (also while a scene's objects are being woken).
		public static Camera main
		{
			get
			{
				foreach (Camera c in Player.LiveObjects(typeof(Camera))) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		// The camera rendering now: none outside rendering, and nothing renders here.
		public static Camera current { get { return null; } }
	}

	public partial class Component { public Camera camera { get { return GetComponent<Camera>(); } } }
	public sealed partial class GameObject { public Camera camera { get { return GetComponent<Camera>(); } } }
}
