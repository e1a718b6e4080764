using UnityEngine;


public class MenuNavigation : MonoBehaviour
{
	#region Common navigation manager
	public delegate void OnFocusDelegate(TouchGUI item);
	public static OnFocusDelegate OnFocusHandler;	// Static callback

	private static TouchGUI _lastSelectedButton;
	public static TouchGUI lastSelectedButton { get { return _lastSelectedButton; } }
	
	#endregion
	
	public MenuCameraGUI.MenuScreen CullingScreen;	// The MenuCameraGUI screen that will enabled this component.

	public TouchGUI defaultButton;
	
	protected TouchGUI[] _touchButtons;
	public TouchGUI[] touchButtons { get { return _touchButtons; } }
	
	protected TouchGUI _currentSelectedButton;
	public TouchGUI currentSelectedButton
	{ 
		get { return _currentSelectedButton; }
		set { _currentSelectedButton = value; }
	}
	
	// page manager calls this before a screen is rendered
	public virtual void OnMenuTransitionPrerender(MenuCameraGUI.MenuScreen renderScreen)
	{
		if(renderScreen == this.CullingScreen)			// should this navigation manager be used for this screen
		{			
			CacheTouchButtons();							// cache all touch buttons under this manager
			
			if(_lastSelectedButton != null)						// if lastSelectedButton isn't null
			{
				if(_currentSelectedButton == null)				// and currentSelectedButton is null
					SelectSomething();							// select something on this page
			}
			else												// if lastSelectedButton is null
			{	
				ResetTouchButtons();							// deselect any buttons
				_currentSelectedButton = null;					// set the current button to be null				
			}
			
			this.enabled = true;								// enabled this component
		}
		else												// if we shouldn't use this manager
		{	this.enabled = false;	}							// disable it
	}
	
	// subscribe to page manager events
	protected virtual void Awake()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerender;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(_currentSelectedButton == null)				// if there's no button selected
		{
			if(InputControl.activeController != null)		// and the controller is active
			{
				if(InputControl.activeController.GetAnyKeyDown())	// and a key was pressed
					SelectSomething();							// select something on this page
			}
		}

		if(!MenuCameraGUI.popupIsVisible)
		{	
			if(InputControl.activeController != null)
			{
				if(InputControl.activeController.GetEscButtonDown() || InputControl.activeController.GetBackButtonDown() || Input.GetKeyDown (KeyCode.Escape) )
				{
					if (MenuCameraGUI.NavigateBack ()==false)
					{
						if (MenuCameraGUI.currentScreen == MenuCameraGUI.MenuScreen.START )
						{

							MenuCameraGUI.ShowPopup(
								delegate ( TouchGUI item )
								{	
									MenuCameraGUI.HidePopup();

									Application.Quit();
								},
								
								delegate ( TouchGUI item )
								{	
									MenuCameraGUI.HidePopup();
								},
								
								false,
								
												GlobalMessages.EXIT
								);

						}
					}

				}
			}
		}

		if (FingerGestures.Touches.Count>0)
		{
			if (_currentSelectedButton != null || _lastSelectedButton!=null)
			{
				_lastSelectedButton = _currentSelectedButton = null;
				ResetTouchButtons();
			}
		}
	}
	
	// If no controlls have been used, select somethig on the page
	public void SelectSomething()
	{
		bool selectedChosen = false;		// has a button been selected
		
		// if there's a default button
		if(this.defaultButton != null)		
		{
			if(this.defaultButton.menuNavCanSelect &&		// if the button is enabled for navigation
				this.defaultButton.enabled &&				// and the component is enabled
				this.defaultButton.gameObject.active)		// and the gameObject is active
			{
				this.defaultButton.menuNavSelected = true;	// select the button
				_lastSelectedButton = this.defaultButton;	// store it as the last selected button
				
				if(OnFocusHandler != null)					// if the menu nav focus listeners is populated
					OnFocusHandler(this.defaultButton);		// call the focus listeners

				selectedChosen = true;
			}
		}
		
		if(!selectedChosen && (_touchButtons != null))	// if no default button and there are touch buttons
		{
			for(int i = 0; i < _touchButtons.Length; i++)	// for each button in the touch buttons
			{
				if(_touchButtons[i] == null)				// skip if empty
					continue;
				
				if(!_touchButtons[i].enabled ||				// skip if the button component is disabled
					!_touchButtons[i].gameObject.active)	// or if the gameObject is not active
					continue;
				
				if(!_touchButtons[i].menuNavCanSelect)		// if this button isn't supposed to nav to
					continue;									// skip to next button
				
				_touchButtons[i].menuNavSelected = true;	// select the button
				_lastSelectedButton = _touchButtons[i];		// store it as the last selected button
				
				if(OnFocusHandler != null)					// if the menu nav focus listeners is populated
					OnFocusHandler(_touchButtons[i]);		// call the focus listeners
				
				break;										// exit for loop
			}
		}
	}
	
	// when destroyed we need to unsubscribe from OnMenuTransitionPrerender
	private void OnDestroy()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerender;
	}
	
	// reset all touch buttons
	public void ResetTouchButtons()
	{
		if(_touchButtons != null)						// if the there are buttons in the list
		{
			for(int i = 0; i < _touchButtons.Length; i++)	// loop through them
			{
				if(_touchButtons[i] == null)				// skip if empty
					continue;
								
				_touchButtons[i].menuNavSelected = false;	// de-select the button
			}
		}
	}
	
	// cache all touch buttons to touchButtons
	public void CacheTouchButtons()
	{
		bool selectedChosen = false;					// local flag that only one button is selected
		
		_touchButtons = this.gameObject.GetComponentsInChildren<TouchGUI>(true);

		if(_touchButtons != null)						// if there are touch buttons
		{
			for(int i = 0; i < _touchButtons.Length; i++) // loop through them
			{
				if(_touchButtons[i] == null)			// skip if empty
					continue;
				
				_touchButtons[i].menuNav = this;		// set the manager
				
				if(_touchButtons[i].menuNavSelected)	// has this button been selected
				{
					if(!selectedChosen)					// and is it the first button in the list
					{
						selectedChosen = true;				// set the flag
						_currentSelectedButton = _touchButtons[i];	// set the current selected button			
					}
					else									// or if a button was already chosen
						_touchButtons[i].menuNavSelected = false;	// deselect the button
				}
			}
		}
	}
	
	private int lastFrame = -1;
	public TouchGUI GetNearestNeighbour(TouchGUI sourceButton, Vector3 direction)
	{	
		if(lastFrame == Time.frameCount)
		{
			return null;
		}
		else
			lastFrame = Time.frameCount;

		float bestScore = 0;
		Vector3 sourcePosition = sourceButton.transform.position;
		
		float dotScore;
		float distanceScore;
		float priorityScore;
		
		TouchGUI result = null;
		sourcePosition.z = 0;
		
		for(int i = 0; i < _touchButtons.Length; i++)	// loop through all the buttons
		{
			TouchGUI item = _touchButtons[i];			// cache the current component
			
			if(item == null)							// if the entry is empty
				continue;									// skip null entries					
			
			if(item == sourceButton)					// skip the source touch button
				continue;
			
			if(!item.enabled || !item.gameObject.active)	// skip if the component isn't enabled or isn't activated
				continue;
			
			if(!item.menuNavCanSelect)					// skip if this item isn't navigatable
				continue;
			
			Vector3 itemPosition = item.transform.position;
			itemPosition.z = 0;
			
			priorityScore = Mathf.Clamp(255 - item._priority, 0, 255) / 255f;
			
			dotScore = Vector3.Dot(direction, (itemPosition - sourcePosition).normalized);
			
			// early out if you are 60 degrees offtrack
			if(dotScore < 0.5f)
				continue;
			
			dotScore = (-0.5f + dotScore) * 0.1f;
			
			distanceScore = 1f / Vector3.Distance(sourcePosition, itemPosition);
			
			if(dotScore + distanceScore + priorityScore > bestScore)
			{
				bestScore = dotScore + distanceScore + priorityScore;
				result = item;
			}			
		}
		
		if(result != null)
		{
			_lastSelectedButton = _currentSelectedButton = result;
		}
		
		return result;
		// return the button moved to
	}
}
