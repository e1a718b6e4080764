/// <summary>
/// Value source reporting current, minimum and maximum floats, raising events when they change.
/// </summary>
public interface Indicable{
	
	event onValueChangedHandler onValueChanged;
	event onMinMaxChangedHandler onMinMaxChanged;
	
	bool isIndicable();
	
	float getVal();
	
	float getMax();
	float getMin();
}
