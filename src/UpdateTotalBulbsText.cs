/*
 * Keeps a tk2d text mesh showing the saved bulb total, easing the number from its previous value
 * to the new one whenever the total changes while CullingScreen is current. The menu's prerender
 * event is hooked in Awake and unhooked in OnDestroy. It turns the component on only for that
 * screen and writes the current total straight away, after which Update polls SaveManager every
 * frame.
 */
using UnityEngine;

public class UpdateTotalBulbsText : MonoBehaviour {

	private const float speed = 10f;
	public MenuCameraGUI.MenuScreen CullingScreen;
	public tk2dTextMesh textMesh;
	
	private float elapsed;
	private float fromValue;
	private float toValue;
	private float totalBulbs = -0.1f;
	private float animationDuration = 0.3f;
	
	
	//-----------------------------------------------------------------------------------------------------------------
	//																									OnMenuTransitionPrerender
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void OnMenuTransitionPrerender(MenuCameraGUI.MenuScreen renderScreen)
	{
		if(renderScreen == CullingScreen)
		{
			ResetGraphics();
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																											ResetGraphics
	//-----------------------------------------------------------------------------------------------------------------
	protected virtual void ResetGraphics()
	{
		totalBulbs = SaveManager.GetTotalBulbs();
		// An elapsed value at or past animationDuration means no count-up is running, which keeps
		// Update from overwriting the total just written.
		elapsed = animationDuration;
		if(textMesh != null)
		{
			textMesh.text = Mathf.RoundToInt(totalBulbs).ToString();
			textMesh.Commit();
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																												Awake
	//-----------------------------------------------------------------------------------------------------------------
	void Awake()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerender;
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																												Update
	//-----------------------------------------------------------------------------------------------------------------
	void Update()
	{
		if(MenuCameraGUI.currentScreen != CullingScreen)
		{
			return;	
		}
		
		float newValue = 0;
		newValue = SaveManager.GetTotalBulbs();
		
		// A change restarts the count-up from the previous target value, not from whatever number
		// was on screen partway through an earlier count.
		if(totalBulbs != newValue)
		{
			this.fromValue = totalBulbs;
			this.toValue = newValue;
			
			totalBulbs = newValue;
			elapsed = 0;
			
						
			animationDuration = 0.01f + Mathf.Clamp(Mathf.Abs(this.fromValue - this.toValue ) * 0.005f, 0, 0.5f);
		}
		
		if(elapsed < animationDuration)
		{
			// Elapsed grows at half of MenuCameraGUI.deltaTime, so a 0.21 duration needs 0.42
			// units of that delta to finish.
			elapsed += MenuCameraGUI.deltaTime * 0.5f;
			
			if(textMesh != null)
			{
				// Clamp01 holds the lerp at toValue when the last step overshoots; counting from
				// 10 to 50, the text reads 30 halfway through.
				float val = Mathf.Round(Mathf.Lerp(fromValue, toValue, Mathf.Clamp01(elapsed / animationDuration)));
				textMesh.text = (val).ToString();		
				textMesh.Commit();
			}
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	//																										OnDestroy
	//-----------------------------------------------------------------------------------------------------------------
	void OnDestroy()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerender;
	}
}
