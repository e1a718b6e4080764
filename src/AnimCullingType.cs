/// <summary>
/// Names four animation culling modes with fixed integer values zero through three.
/// </summary>
public enum AnimCullingType
{
	AlwaysAnimate = 0,
	BasedOnClipBounds = 1,
	BasedOnRenderers = 2,
	BasedOnUserBounds = 3
}
