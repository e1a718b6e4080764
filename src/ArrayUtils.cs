/// <summary>
/// A collection of utilities for working with arrays
/// </summary>
public class ArrayUtils {

	public ArrayUtils(){

	}

	/// <summary>
	/// Creates a new array and fills it with the value passed if the old array is null, or its Length does not equal length. Does nothing to the array if it already exists and has the specified length.
	/// </summary>
	public static void IfNullCreateNew<T>(ref T[] array, 
	                                      T value, 
	                                      int length) {
		bool createNewArray = false;
		
		if(array == null){
			createNewArray = true;
		}
		else if(array.Length != length){
			createNewArray = true;
		}
		
		if (createNewArray) {
			array = new T[length];
			for (int i = 0; i < length; i++) {
				array[i] = value;
			}
		} // ENDIF
	}

}
