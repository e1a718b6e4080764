/// <summary>
/// Two image format choices, Tga and Jpg, numbered zero and one.
/// </summary>
public enum IMGFormat{
	Tga,
	Jpg
}
