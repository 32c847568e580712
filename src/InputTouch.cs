/*
 * Raises OnTouchScreen when the first finger touches down on a spot not covered by a UI element;
 * held touches do not raise it again.
 */
using UnityEngine;

public class InputTouch : MonoBehaviour
{
    public delegate void TouchScreen();
    public static event TouchScreen OnTouchScreen; 
	
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            TouchPhase phase = touch.phase;

            if (phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId) )
            {
                if (OnTouchScreen != null){
				    	OnTouchScreen();
				}
			}
		}
		
    }
}
