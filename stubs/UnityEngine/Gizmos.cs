// Stand-in for the Unity engine: Gizmos draw only in the editor's scene view, so nothing here draws.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Ray r) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
