/*
 * Turns taps into throws through EasyTouch's touch-start event, which is subscribed only while
 * this component is enabled. When cakes are left, scenery and boss taps also pass the tapped world
 * point, other objects are shot directly, and taps on nothing do nothing. When no cakes are left,
 * a roll is made at most every 7 s with a 25% chance to show the reload hint.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    public LayerMask blockingLayer;

    private float lastTimeDidntHitWords;
    private float lastTimeNoCakesWords;

    private void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
    }

    private void OnDestroy()
    {
        // Unsubscribing a handler that is not attached has no effect on a C# event, so doing it in
        // both OnDisable and OnDestroy does no harm.
        EasyTouch.On_TouchStart -= On_TouchStart;
    }

    public void On_TouchStart(Gesture gesture)
    {
        if (PlayerBehaviour.pb.cakesNumber > 0)
        {
            if (gesture.pickedObject != null)
            {
                if (gesture.pickedObject.tag == "Obstacle" || gesture.pickedObject.tag == "BossBody" || gesture.pickedObject.tag == "Building")
                {
                    // These tags get the screen point converted to world space, so the cake lands
                    // where the player tapped rather than at the object's origin.
                    PlayerBehaviour.pb.ShootAtObject(gesture.pickedObject, OBTAVEL.GetScreen.ScreenToWorldPoint(Input.mousePosition));
                    if (!gesture.pickedObject.tag.Equals("BossBody") && Time.timeSinceLevelLoad - lastTimeDidntHitWords > 20f)
                    {
                        lastTimeDidntHitWords = Time.timeSinceLevelLoad;
                    }
                }
                else
                {
                    PlayerBehaviour.pb.ShootAtObject(gesture.pickedObject);
                }
            }
        }
        else if (Time.timeSinceLevelLoad - lastTimeNoCakesWords > 7f)
        {
            lastTimeNoCakesWords = Time.timeSinceLevelLoad;
            // The int overload excludes the maximum, so values run 0–99 and fewer than 25 of them
            // pass, giving a 25% chance.
            if (Random.Range(0, 100) < 25)
                UIManager.uim.ShowReloadHelp();
        }
    }
}
