/*
 * Detects one swipe per touch and exposes it as flag bits, which Game polls through the static
 * Instance. The start point is stored when the touch begins. When the touch ends, the dominant
 * axis is chosen if its movement passes 50 pixels.
 */
using UnityEngine;

public enum SwipeDirection {
    None = 0,
    Left = 1 << 0,
    Right = 1 << 1,
    Up = 1 << 2,
    Down = 1 << 3
}

public class SwipeManager : MonoBehaviour {
    private Vector2 touchPosition;
    private float swipeResistanceX = 50.0f;
    private float swipeResistanceY = 50.0f;
    private static SwipeManager instance;

    public static SwipeManager Instance{
        get { return instance; }
    }

    public SwipeDirection Direction { get; set; }

    void Start(){
        instance = this;
    }
    
    void Update () {
        // Cleared every frame, so a swipe can be seen only during the frame its touch ends.
        Direction = SwipeDirection.None;
        if(Input.touchCount > 0){
            // Only the most recently added touch is tracked.
            Touch touch = Input.GetTouch(Input.touchCount-1);
            if(touch.phase == TouchPhase.Began){
                touchPosition = touch.position;
            }
            if(touch.phase == TouchPhase.Ended){
                // The delta is start minus end, so a negative x means the finger moved right. For
                // example, a touch from (100, 200) to (300, 220) gives (-200, -20), which reads as
                // Right.
                Vector2 deltaSwipe = touchPosition - touch.position;
                if(Mathf.Abs(deltaSwipe.x) > Mathf.Abs(deltaSwipe.y)) {
                    if(Mathf.Abs(deltaSwipe.x) > swipeResistanceX){
                        Direction |= (deltaSwipe.x < 0) ? SwipeDirection.Right : SwipeDirection.Left;
                    }
                }
                if(Mathf.Abs(deltaSwipe.y) > Mathf.Abs(deltaSwipe.x)){
                    if(Mathf.Abs(deltaSwipe.y) > swipeResistanceY){
                        Direction |= (deltaSwipe.y < 0) ? SwipeDirection.Up : SwipeDirection.Down;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every bit of dir must be set for this to return true.
    /// </summary>
    public bool isSwiping(SwipeDirection dir){
        return (Direction & dir) == dir;
    }
}
