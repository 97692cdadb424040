// Stand-in for the FingerGestures plug-in: the gesture and finger event data that it sends with
// SendMessage ("OnDrag", "OnSwipe", "OnFingerDown", "OnFingerUp"); a host fills them in.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures
{
    public class Finger
    {
        public int Index { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 PreviousPosition { get; set; }
    }
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
    public List<FingerGestures.Finger> Fingers { get; set; } = new List<FingerGestures.Finger>();
}

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
    public Vector2 DeltaMove { get; set; }
}

public class SwipeGesture : Gesture
{
    public Vector2 Move { get; set; }
    public float Velocity { get; set; }
}

public class FingerEvent
{
    public FingerGestures.Finger Finger { get; set; }
    public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent { }
