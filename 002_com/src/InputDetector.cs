/*
 * Tracks pointer presses for gameplay as TouchState objects that live from press to release. A new
 * state is raised through TouchStarted, and a finished one through its own Ended event.
 * UpdateInput must be called once per frame: on desktop it reads the two mouse buttons until any
 * touch is seen, and after that it reads touches for good. Touches are matched across frames by
 * fingerId in the states list, and a state whose finger is missing from the current frame's
 * touches is ended and removed. Presses that begin over a UI element, as reported by the optional
 * EventSystem, never get a state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputDetector
{
    /// <summary>
    /// One press tracked across frames. Index is the mouse button (0 or 1) for mouse states and the
    /// fingerId for touches, and Touch holds the latest raw touch but stays null for the mouse.
    /// </summary>
    public class TouchState
    {
        public int Index;
        public bool IsMouse;
        public Vector3 Start, Current, Last;
        public Touch? Touch;
        public bool IsEnded;

        public event Action<TouchState> Ended;

        /// <summary>
        /// Movement since the previous update. For a mouse state it is only refreshed while the
        /// button is held.
        /// </summary>
        public Vector3 Delta
        {
            get { return Current - Last; }
        }

        /// <summary>
        /// Raised once with the state itself when the press ends, after IsEnded has been set.
        /// </summary>
        public void DispatchEnded(TouchState s)
        {
            if (Ended != null)
            {
                Ended(s);
            }
        }
    }

    private EventSystem eventSystem;
    /// <summary>
    /// Sticky flag: once any touch is seen on desktop, mouse input is no longer read.
    /// </summary>
    private bool detectedTouch = false;

    private TouchState leftMouse, rightMouse;

    private List<TouchState> states = new List<TouchState>();
    /// <summary>
    /// Rebuilt on every touch update with the states seen this frame, so the second pass can tell
    /// which ones to end.
    /// </summary>
    private HashSet<TouchState> _activeStates = new HashSet<TouchState>();
    private int updateHash;

    public event Action<TouchState> TouchStarted;

    public InputDetector(EventSystem eventSystem = null)
    {
        this.eventSystem = eventSystem;
    }

    public void UpdateInput()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            // The |= both records and tests the touch flag, so a single frame with a touch moves
            // this device to the touch path permanently.
            if (!(detectedTouch |= Input.touchCount > 0))
            {
                UpdateMouseInput();
                return;
            }
        }

        UpdateTouchInput();
    }

    private void UpdateMouseInput()
    {
        updateHash++;

        leftMouse = UpdateMouseIndex(leftMouse, 0);
        rightMouse = UpdateMouseIndex(rightMouse, 1);
    }

    /// <summary>
    /// Returns the updated state for one button, or null when no press is held, and the caller must
    /// store the returned value. A press and release in the same frame creates the state, raises
    /// its start, then ends it at once and returns null.
    /// </summary>
    private TouchState UpdateMouseIndex(TouchState state, int mouseIndex)
    {
        var p = Input.mousePosition;

        // Mouse button is pressed
        if (Input.GetMouseButtonDown(mouseIndex))
        {
            // If there is no state already and the player is not clicking on a UI object
            if (state == null && !IsPointerOverGameObject())
            {
                // Create a new state for the mouse button
                state = new TouchState
                {
                    IsMouse = true,
                    Touch = null,
                    Index = mouseIndex,
                    Start = p,
                    Current = p,
                    Last = p,
                };

                // Dispatch start
                if (TouchStarted != null)
                {
                    TouchStarted(state);
                }
            }
        }

        // Mouse button is released while it was pressed
        if (Input.GetMouseButtonUp(mouseIndex) && state != null)
        {
            // End the state
            state.IsEnded = true;
            state.DispatchEnded(state);

            // Remove it
            state = null;
        }
        // UpdateState
        else if (Input.GetMouseButton(mouseIndex))
        {
            if (state != null)
            {
                state.Last = state.Current;
                state.Current = p;
            }
        }

        return state;
    }

    /// <summary>
    /// Reads pressure from the first tracked touch only; mouse input or no touches give 0, because
    /// states holds touches alone.
    /// </summary>
    public float GetTouchPressure()
    {
        if (states != null && states.Count > 0)
        {
            TouchState s = states[0];
            if (s.Touch != null)
            {
                return s.Touch.Value.pressure;
            }
        }

        return 0;
    }

    private void UpdateTouchInput()
    {
        _activeStates.Clear();

        // Check Touches
        for (int i = 0, len = Input.touchCount; i < len; i++)
        {
            Touch rawTouch = Input.GetTouch(i);
            int index = rawTouch.fingerId;

            // The fingerId is the key that ties a raw touch to the same state for the whole press.
            TouchState state = states.Find(new Predicate<TouchState>(s => s.Index == index));

            // Start a new state
            if (state == null)
            {
                // If the touch ended, ignore it
                if (rawTouch.phase == TouchPhase.Ended || rawTouch.phase == TouchPhase.Canceled)
                {
                    continue;
                }

                // If the touch was on a UI object
                if (IsPointerOverGameObject(index))
                {
                    continue;
                }

                state = new TouchState
                {
                    IsMouse = false,
                    Index = index,
                    Start = rawTouch.position,
                    Current = rawTouch.position,
                    Last = rawTouch.position
                };

                // Dispatch start
                if (TouchStarted != null)
                {
                    TouchStarted(state);
                }

                // TouchStarted handlers run before the new state is added to states.
                states.Add(state);
            }
            else
            {
                state.Last = state.Current;
                state.Current = rawTouch.position;
            }

            // A touch that was already tracked still reaches here in its Ended or Canceled phase,
            // so it keeps its final position for one more frame and is ended on the next frame it
            // is absent.
            _activeStates.Add(state);

            // Update Touch
            state.Touch = rawTouch;
        }

        // Check for Ended Touches
        for (int i = states.Count - 1; i >= 0; i--)
        {
            // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
            TouchState state = states[i];
            if (!_activeStates.Contains(state))
            {
                state.IsEnded = true;
                state.DispatchEnded(state);
                states.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Without an EventSystem nothing counts as over UI. A non-negative index asks about that
    /// touch's pointer id, and the default -1 asks about the mouse.
    /// </summary>
    private bool IsPointerOverGameObject(int pointerIndex = -1)
    {
        if (!eventSystem)
        {
            return false;
        }

        if (pointerIndex >= 0)
        {
            return eventSystem.IsPointerOverGameObject(pointerIndex);
        }
        else
        {
            return eventSystem.IsPointerOverGameObject();
        }
    }

    /// <summary>
    /// Divides x and y by the larger screen side, leaving z unchanged; for example, on 1920x1080
    /// the point (960, 540) becomes (0.5, 0.28125).
    /// </summary>
    private Vector3 GetNormalisedPosition(Vector3 position)
    {
        float l = Mathf.Max(Screen.width, Screen.height);
        position.x = position.x / l;
        position.y = position.y / l;

        return position;
    }
}
