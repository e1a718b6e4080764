/// <summary>
/// Contract for reading and assigning an object's integer UID through methods.
/// </summary>
public interface IObjectUID
{
	int GetUID();
	void SetUID(int value);
}
