/*
 * Turns a GUITexture into a button that callers poll: IsTapped for a press starting this frame,
 * IsHeld for a continuing press, GetTouchHeightPercentage for where along its height it is
 * pressed. Touches are checked first, the left mouse button only when no touch exists, and an
 * input-manager button last. Each frame Update moves dragable buttons with the pointer and keeps a
 * static list, shared by all buttons, of those being dragged; presses landing on another listed
 * button are refused. externalTapHeld, set from outside, blocks every button until all touches and
 * the mouse are released.
 */
using UnityEngine;
using System.Collections.Generic;

public class Button2D : MonoBehaviour {

	public bool isDragable = false;

	/// <summary>
	/// Layout is authored for a 600-pixel-high screen and scaled by Screen.height / 600 in Start.
	/// </summary>
	public bool scaleToScreenSize = true;

	/// <summary>
	/// Input-manager button that also presses this one; empty means none.
	/// </summary>
	public string keyMappingName = string.Empty;

  /// <summary>
  /// Runs IsHeld with logging on, then logs every touch against the screen rectangle.
  /// </summary>
  public void Trace()
	{
	  IsHeld( true );
		for( int index = 0; index < Input.touchCount; ++index )
		  Debug.Log("AFTER ISHELD TRACE Name: " + name + " - touch: " + index + " - point: " + Input.GetTouch( index ) + " - ScreenRect: " + guiTexture.GetScreenRect() + " - contains: " + guiTexture.GetScreenRect().Contains( Input.GetTouch( index ).position ) );
	}

	/// <summary>
	/// Mouse position on the previous drag frame; z of -1 means no earlier position is known.
	/// </summary>
	private Vector3 lastMousePosition = new Vector3(-1,-1,-1);
	/// <summary>
	/// Index of the touch driving a drag, or -1 when the mouse drags or nothing does.
	/// </summary>
	private int dragTouchIndex = -1;

  public static bool externalTapHeld = false;

  /// <summary>
  /// Emptied on each scene load so buttons from the old scene drop out.
  /// </summary>
  static List<Button2D> draggingButtonsList = new List<Button2D>();

	// Use this for initialization
	void Start () {
		if (scaleToScreenSize) {
			// e.g. a 1200-pixel-high screen gives scale 2, so a 100x50 inset at (10,20) becomes
			// 200x100 at (20,40).
			float scale = (1.0f * Screen.height) / 600;
			Rect r = guiTexture.pixelInset;
			r.width *= scale;
			r.height *= scale;
			r.x *= scale;
			r.y *= scale;
			guiTexture.pixelInset = r;
		}
	}

	bool IsPointInButton(Vector2 point) {
		return guiTexture.GetScreenRect ().Contains (point);
	}

  void Update () {
    // The block lifts only in a frame with no touch and no left mouse button down.
    if (externalTapHeld)
    {
      bool anyTouch = false;
      for ( int i = 0; i < Input.touchCount; ++i )
      {
        anyTouch = true;
      }
      if ( Input.GetMouseButton( 0 ) )
        anyTouch = true;
      if ( !anyTouch )
        externalTapHeld = false;
    }
		UpdateDragPosition ();
	}

	string GetDebugText(Vector2 position) {
		string s = name + "\n";
		s += "position: " + position.ToString () + "\n";
		s += "text pixel inset: " + guiTexture.pixelInset + "\n";
		s += "text screen rect: " + guiTexture.GetScreenRect () + "\n";
		return s;
    }

	/// <summary>
	/// True only in the frame a press begins on an active, visible button that no other dragged
	/// button covers.
	/// </summary>
	public bool IsTapped() {
		if (!guiTexture) {
			return false;
		}
		if (!gameObject.activeSelf)
			return false;
		
		// A fully transparent button counts as hidden and never responds.
		if (guiTexture.color.a == 0) {
			return false;
		}

    if (externalTapHeld)
      return false;

    // try all user touches
    for (int i = 0; i < Input.touchCount; ++i)
    {
      if (IsPointInButton(Input.GetTouch(i).position))
      {
          // A touch over the button that began earlier is skipped, letting a later touch decide.
          if (Input.GetTouch(i).phase == TouchPhase.Began)
          {
              if (IntersectsDraggingButtons(Input.GetTouch(i).position))
                  return false;
  
          return true;
          }
      }
    }
    // only try the mouse position if there isn't any user touches
    if (Input.touchCount == 0)
    {
      if (Input.GetMouseButtonDown(0) && IsPointInButton(Input.mousePosition))
      {
          if (IntersectsDraggingButtons(Input.mousePosition))
              return false;
    
        return true;
      }
    }

		// The mapped key is consulted only when no touch or mouse press hit the button.
		if (keyMappingName != string.Empty) {
			// is holding a key
			return Input.GetButtonDown (keyMappingName);
		}

		return false;
	}

    /// <summary>
    /// True when the point lies on another button in the dragging list, so that dragged button
    /// takes the press.
    /// </summary>
    bool IntersectsDraggingButtons(Vector2 position)
    {
        if (draggingButtonsList.Count > 0)
        {
            foreach (Button2D button in draggingButtonsList)
            {
                if (button != this)
                {
                    if (button.IsPointInButton(position))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    void OnLevelWasLoaded(int level)
    {
        draggingButtonsList = new List<Button2D>();
    }

    void OnDestroy()
    {
        ClearFromDraggingButtons();
    }

    /// <summary>
    /// Always returns false so callers can drop out of the list and report not-held in one
    /// statement.
    /// </summary>
    bool ClearFromDraggingButtons() {
        draggingButtonsList.Remove(this);
        return false;
    }

    /// <summary>
    /// True while a touch or the left mouse button is over the button or the mapped key is down;
    /// every not-held path except the inactive one also removes it from the dragging list.
    /// </summary>
    public bool IsHeld(bool showDebug = false)
    {
        if (!guiTexture)
        {
            return ClearFromDraggingButtons();
        }
        if (!gameObject.activeSelf)
            return false;
		
		if (guiTexture.color.a == 0)
        {
            return ClearFromDraggingButtons();
		}

    if (externalTapHeld)
    {
      return ClearFromDraggingButtons();
    }

    for (int i = 0; i < Input.touchCount; ++i)
    {
			if (IsPointInButton (Input.GetTouch (i).position))
			{
                // A button already being dragged keeps the press even when another dragged button
                // overlaps it.
                if (IsBeingDragged() == true)
                {
                    if (showDebug)
                        Debug.Log(name + " IsHeld True - touch dragged" + Input.mousePosition);
                    return true;
                }
                else if (IntersectsDraggingButtons(Input.GetTouch(i).position))
                {
                    ClearFromDraggingButtons();
                    return false;
                }
                else
                {
                    if (showDebug)
                        Debug.Log(name + " IsHeld True - touch NOT DRAGGED" + Input.mousePosition);
                    return true;
                }
			}
		}

    if (Input.touchCount == 0) {
			if( Input.GetMouseButton( 0 ) )
			{

				if (IsBeingDragged() == true )
				{
					if( showDebug )
				  	  Debug.Log(name + " IsHeld True - mouse dragged" + Input.mousePosition);

					return true;
				}
				if ( guiTexture == null)
				{
					print("wtf");
				}
				if( IsPointInButton( Input.mousePosition ) )
				{
                    if (IntersectsDraggingButtons(Input.mousePosition))
                    {
                        ClearFromDraggingButtons();
                        return false;
                    }

					if( showDebug )
						Debug.Log(name + " IsHeld True - NOT HELD mouse position" + Input.mousePosition);

					return true;
				}
			}
		}
		if (keyMappingName != string.Empty) {
			// is holding a key
			if( Input.GetButton(keyMappingName))
			{
				if( showDebug )
				  Debug.Log(name + " IsHeld True - keyMappingName" + keyMappingName);

				return true;
			}
		}

		return ClearFromDraggingButtons();
	}

	/// <summary>
	/// Find returns the match or null, which the Unity object turns into a bool, so this is true
	/// only for a dragable, listed button.
	/// </summary>
	public bool IsBeingDragged() {
		return isDragable && draggingButtonsList.Find(x => x.gameObject == this.gameObject);
	}

	/// <summary>
	/// Moves the button by the pointer's motion, then adds it to or removes it from the dragging
	/// list depending on whether it moved under a press this frame.
	/// </summary>
	public virtual void UpdateDragPosition()
	{
		bool currentlyBeingDragged = false;

		if (isDragable == false)
		{
			ClearFromDraggingButtons();
			return;
		}
    if (IsBeingDragged() == true)
    {
			// A touch-started drag follows that touch index; if fewer touches remain, the drag
			// ends this frame.
			if( dragTouchIndex != -1 )
			{
			  if( Input.touchCount > dragTouchIndex )
			  {						
				  Vector3 positionOffset = new Vector3( Input.GetTouch(dragTouchIndex).deltaPosition.x, Input.GetTouch(dragTouchIndex).deltaPosition.y, 0);
				  // GUITexture positions are in viewport units, so a 96-pixel move on a 1920-wide
				  // screen shifts x by 0.05.
				  positionOffset.x /= Screen.width;
				  positionOffset.y /= Screen.height;
				  transform.position = transform.position + positionOffset;
				  currentlyBeingDragged = true;
			  }
			}
			else
			{
				if( Input.GetMouseButton( 0 ) )
				{
				  // A mouse drag keeps following the mouse even after it leaves the button.
				  Vector3 positionOffset = Input.mousePosition - lastMousePosition;
					positionOffset.x /= Screen.width;
					positionOffset.y /= Screen.height;
					transform.position = transform.position + positionOffset;
				  lastMousePosition = Input.mousePosition;
					currentlyBeingDragged = true;
				}
			}
    }
    else if (isDragable == true)   // check to see if draggable and not currently being dragged
    {
			// loop over touches to see if touch happens in this button
		  dragTouchIndex = -1;
		  // When several touches are over the button, the last one wins.
		  for( int i = 0; i < Input.touchCount; ++i)
		  {
			  if( IsPointInButton( Input.GetTouch(i).position ) )
				{
				  dragTouchIndex = i;
			  }
		  }
		  if( dragTouchIndex >= 0 )
		  {
			  if ( IntersectsDraggingButtons(Input.GetTouch(dragTouchIndex).position ) == false)
				{
				  Vector3 positionOffset = new Vector3( Input.GetTouch(dragTouchIndex).deltaPosition.x, Input.GetTouch(dragTouchIndex).deltaPosition.y, 0);
				  positionOffset.x /= Screen.width;
				  positionOffset.y /= Screen.height;
				  transform.position = transform.position + positionOffset;
				  currentlyBeingDragged = true;
			  }
			}

			// try the mouse
			if( Input.GetMouseButton(0) )
			{
				if( IsPointInButton( Input.mousePosition ) )
				{
					// On the first frame over the button z is still -1, so only the position is
					// stored.
					if( lastMousePosition.z != -1
						&& IntersectsDraggingButtons(Input.mousePosition) == false )
					{
						Vector3 positionOffset = Input.mousePosition - lastMousePosition;
						positionOffset.x /= Screen.width;
						positionOffset.y /= Screen.height;

							transform.position = transform.position + positionOffset;
						lastMousePosition = Input.mousePosition;
						currentlyBeingDragged = true;
					}
					lastMousePosition = Input.mousePosition;
				}
				else
				{
					// Resetting here keeps the next press from jumping by the distance travelled
					// meanwhile.
					lastMousePosition = new Vector3(-1, -1, -1);
				}
			}
			else
		  lastMousePosition = new Vector3(-1,-1,-1);
      
		  }
		if (currentlyBeingDragged)
		{
		  // The check keeps duplicates out of the shared list.
		  if (draggingButtonsList.Find(x => x.gameObject == this.gameObject) == null)
				draggingButtonsList.Add(this);
		}
		else
		{
			ClearFromDraggingButtons();
		}
	}

	/// <summary>
	/// Fraction of the button's height at the point, e.g. y 150 on a rect starting at 100 with
	/// height 200 gives 0.25.
	/// </summary>
	float GetYPercentage(Vector2 point) {
		Rect r = guiTexture.GetScreenRect ();

		float height = point.y - r.min.y;

		return height / r.height;
	}

	/// <summary>
	/// Returns 1.0 when nothing presses the button, the same as a press at its top edge.
	/// </summary>
	public float GetTouchHeightPercentage() {
		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (IsPointInButton (Input.GetTouch (i).position))
			{
				return GetYPercentage(Input.GetTouch (i).position);
			}
		}
		// only try the mouse position if there isn't any user touches
		if (Input.touchCount == 0)
		{
			if( Input.GetMouseButton( 0 ) )
			{
				if( IsPointInButton( Input.mousePosition ) )
				{			
					return GetYPercentage(Input.mousePosition);
				}			
			}
		}
		return 1.0f;
	}
}
