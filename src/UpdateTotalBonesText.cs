/*
 * Shows the saved bone total in a text mesh and, when that total changes while its screen is
 * showing, counts the number up or down from the old value to the new one. A menu prerender event
 * is subscribed in Awake and removed in OnDestroy. That event enables the component only for
 * CullingScreen and snaps the text to the current total. Update then polls the total every frame
 * and drives the count-up with elapsed and animationDuration.
 */
using UnityEngine;

public class UpdateTotalBonesText : MonoBehaviour {

	private const float speed = 10f;
	public MenuCameraGUI.MenuScreen CullingScreen;
	public tk2dTextMesh textMesh;
	
	private float elapsed;
	private float fromValue;
	private float toValue;
	/// <summary>
	/// Until ResetGraphics runs, Update compares against -0.1, so any total that differs from it
	/// starts a count-up from that value.
	/// </summary>
	private float totalBones = -0.1f;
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
		totalBones = SaveManager.GetTotalBones();
		// Setting elapsed to the full duration marks the count-up as finished, so Update leaves
		// the snapped text alone until the total changes again.
		elapsed = animationDuration;		
		if(textMesh != null)
		{
			textMesh.text = Mathf.RoundToInt(totalBones).ToString();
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
		
		float newValue = SaveManager.GetTotalBones();		
		if(totalBones != newValue)
		{
			this.fromValue = totalBones;
			this.toValue = newValue;
			
			totalBones = newValue;
			elapsed = 0;
			
						
			// Bigger jumps get longer count-ups: a change of 40 gives 0.01 + 0.2 = 0.21, while any
			// change of 100 or more reaches the 0.5 cap and gives 0.51.
			animationDuration = 0.01f + Mathf.Clamp(Mathf.Abs(this.fromValue - this.toValue ) * 0.005f, 0, 0.5f);
		}
		
		if(elapsed < animationDuration)
		{
			elapsed += MenuCameraGUI.deltaTime * 0.5f;
			
			if(textMesh != null)
			{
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
