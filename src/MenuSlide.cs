/*
 * Pages a row of level groups horizontally, either with the arrow buttons or by dragging. The
 * parent's local x maps to a page by truncating (x - 450) / 900, which gives pages 0 to -3.
 * ScrollLeft and ScrollRight tween to a neighbouring page and show or hide the arrows at the ends.
 * Update samples the pointer on every other frame while it is held. Long or fast drags become page
 * moves, and slow ones make the content follow the finger, snapping back on release.
 */
using System;
using UnityEngine;

public class MenuSlide : MonoBehaviour {

	public	GameObject 	levelsParentGO;

    public ButtonScript rightArrowBS;
    public ButtonScript leftArrowBS;
    public Camera ssCamera;

    /// <summary>
    /// Public static, and true for one second after a page move. Every trigger in Update checks it,
    /// so one drag starts only one move.
    /// </summary>
    public static bool isScrolling = false;
    private float amountScrolled;
    private bool resetTouch;
    private bool isScrolingWithTouch;
    private bool wasScrolled;
    private Vector3 currentMenuPos;
    private bool isTouch;
    private Vector3 MouseDownPos;
    private Vector3 MouseUpPos;
    private long lastTouchTicks;
    /// <summary>
    /// A page move needs 50 * 0.7 = 35 world units of accumulated drag.
    /// </summary>
    private float worldWidth = 50;
    private int currentScreen;
    private float xDiff = 900;

    void Start()
    {

        // The right arrow calls ScrollLeft because the next page lies at more negative x.
        rightArrowBS.TouchUpInside += (go) =>
        {
            ScrollLeft();
        };

        leftArrowBS.TouchUpInside += (go) =>
        {
            ScrollRight();
        };
        currentMenuPos = levelsParentGO.transform.localPosition;
        // The cast truncates toward zero: x = -240 gives -690/900 = -0.77, which is page 0.
        int screen = (int)((levelsParentGO.transform.localPosition.x - xDiff / 2) / xDiff);
        currentScreen = screen;
        if ( screen == 0 ) {

            leftArrowBS.gameObject.renderer.active = false;

        }
    }

    void Update()
    {
        // On release the totals reset, and resetTouch stops the next touch's first sample from
        // dragging the content.
        if (Input.GetMouseButtonUp(0))
        {

            amountScrolled = 0;
            resetTouch = true;

            if ( isScrolingWithTouch ) {

                if ( !wasScrolled ) {

                    iTween.MoveTo( levelsParentGO, iTween.Hash( "position", currentMenuPos, "islocal", true ) );

                }

                wasScrolled = false;
                isScrolingWithTouch = false;

            }
            
            isTouch = false;
        }

        if (Input.GetMouseButton(0))
        {

            // Frames alternate: one records the start point and time, and the next measures from
            // it, so each diff spans about two frames.
            if ( !isTouch ) {

                isTouch = true;
                MouseDownPos = ssCamera.ScreenToWorldPoint( Input.mousePosition );
                lastTouchTicks = DateTime.Now.Ticks;

            } else if ( isTouch ) {

                isTouch = false;

                float diff = MouseDownPos.x - ssCamera.ScreenToWorldPoint( Input.mousePosition ).x;
                amountScrolled += diff;

                // A positive diff means the finger moved toward lower x. An active arrow means a
                // page exists in that direction.
                if ( amountScrolled > worldWidth * 0.7f  &&  rightArrowBS.gameObject.active && !isScrolling) {
                    wasScrolled = true;
                    ScrollLeft();
                    Invoke( "afterScrolling", 2 );

                } else if ( amountScrolled < -1 * (worldWidth * 0.7f)  && leftArrowBS.gameObject.active && !isScrolling) {
                    wasScrolled = true;
                    ScrollRight();
                    Invoke( "afterScrolling", 2 );

                }

                // Ticks are 100 ns each. Example: a diff of 6 over 1/30 s (333,333 ticks) gives
                // 0.36, which is below 3. A flick needs a diff above 50 in that time.
                long elapsedTicks = DateTime.Now.Ticks - lastTouchTicks;
                float speed = diff * 20000 / elapsedTicks;
                float minSpeed = 3;
                if ( speed > minSpeed && rightArrowBS.gameObject.active && !isScrolling) {
                    wasScrolled = true;
                    ScrollLeft();
                    Invoke( "afterScrolling", 2 );

                } else if ( speed < -minSpeed && leftArrowBS.gameObject.active && !isScrolling) {
                    wasScrolled = true;
                    ScrollRight();
                    Invoke( "afterScrolling", 2 );

                } else if ( speed < minSpeed && speed > -minSpeed && !isScrolling) {
                    if ( diff > 0 && !resetTouch && rightArrowBS.gameObject.active ) {
                        iTween.MoveBy( levelsParentGO, new Vector3( -diff * 2.5f, 0, 0 ), 0.2f );
                        isScrolingWithTouch = true;
                    } else if ( diff < 0 && !resetTouch && leftArrowBS.gameObject.active ) {

                        iTween.MoveBy( levelsParentGO, new Vector3( -diff * 2.5f, 0, 0 ), 0.2f );
                        isScrolingWithTouch = true;
                    }
                }


                resetTouch = false;
            }
        }

    }

    /// <summary>
    /// Moves one page toward page 0. From page -2, for example, the target is -240 + (-1) * 900 =
    /// -1140. It returns early at page 0, and leaving page -3 brings the right arrow back.
    /// </summary>
    void ScrollRight()
    {
        Debug.Log("right");
        int screen = (int)((levelsParentGO.transform.localPosition.x - xDiff / 2) / xDiff);
        currentScreen = screen;
        if ( screen == -1 ) {

            iTween.FadeTo( leftArrowBS.gameObject, 0, 1 );
            leftArrowBS.gameObject.SetActiveRecursively( false );
        }
        if ( screen == 0 ) {
            return;
        }

        currentMenuPos = new Vector3( -240 + (screen + 1) * xDiff, levelsParentGO.transform.localPosition.y, levelsParentGO.transform.localPosition.z );

        iTween.MoveTo( levelsParentGO, iTween.Hash( "position", currentMenuPos, "islocal", true, "time", 1 ) );

        amountScrolled = 0;
        isScrolling = true;
        Invoke( "stopScroling", 1 );
        if ( screen == -3 ) {
            if ( !rightArrowBS.gameObject.active ) {

                rightArrowBS.gameObject.SetActiveRecursively( true );
            }
            iTween.FadeTo( rightArrowBS.gameObject, 1, 1 );
        }
    }

    /// <summary>
    /// From page 0 the target is -240 - 900 = -1140, which is page -1. Moving from page -2 to page
    /// -3 fades out the right arrow. At page -3 it returns without setting isScrolling.
    /// </summary>
    void ScrollLeft()
    {

        Debug.Log("left");

        int screen = (int)((levelsParentGO.transform.localPosition.x - xDiff / 2) / xDiff);
        currentScreen = screen;
        if ( screen == -2 ) {

            iTween.FadeTo( rightArrowBS.gameObject, 0, 1 );
            rightArrowBS.gameObject.SetActiveRecursively( false );
        }
        if ( screen == -3 ) {
            return;
        }

        currentMenuPos = new Vector3( -240 + (screen - 1) * xDiff, levelsParentGO.transform.localPosition.y, levelsParentGO.transform.localPosition.z );

        iTween.MoveTo( levelsParentGO, iTween.Hash( "position", currentMenuPos, "islocal", true, "time", 1 ) );

        amountScrolled = 0;
        isScrolling = true;
        Invoke( "stopScroling", 1 );

        if ( screen == 0 ) {

            if ( !leftArrowBS.gameObject.active ) {

                leftArrowBS.gameObject.SetActiveRecursively( true );
            }

            iTween.FadeTo( leftArrowBS.gameObject, 1, 1 );

        }

    }

    /// <summary>
    /// Invoked 2 s after a drag-triggered move.
    /// </summary>
    void afterScrolling()
    {

        wasScrolled = false;

    }

    /// <summary>
    /// Invoked 1 s after each page move, which matches the tween time.
    /// </summary>
    void stopScroling()
    {
        isScrolling = false;
    }
}
