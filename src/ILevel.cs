/// <summary>
/// Requires implementers to expose a readable and writable integer level UID.
/// </summary>
public interface ILevel{
	int levelUID{get;set;}
}
