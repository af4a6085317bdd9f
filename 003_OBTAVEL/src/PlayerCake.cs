/*
 * Throws one cake from a fixed launch point toward a tapped target using three DOTween tweens for
 * X, Y and scale. It picks the flight time, aiming offsets and landing size from the target's tag.
 * When the scale tween completes, the hit callback damages or triggers the target, swaps the cake
 * sprite for its splash child and schedules deactivation so the pooled object can be reused. Two
 * time-outs hide a cake that never lands: a 0.5 s delayed call and a 2 s check in Update.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class PlayerCake : MonoBehaviour
{
    public SkeletonAnimation creamSplashAnimation;

    private GameObject targetObject;
    private float speed;
    private float xDelay;
    private float yDelay;

    private Vector3 finalScale;

    private int lives;

    private Tween xMove;
    private Tween yMove;
    private Tween scaleMove;

    private Tween emergencyDeactivating;

    private float cakeTargetSpeed = 0.2f;
    private float backTargetSpeed = 0.25f;
    private float middleTargetSpeed = 0.22f;
    private float frontTargetSpeed = 0.2f;

    private float initTime;


    public void Initialize(GameObject targetObject)
    {
        // Every throw starts at the same point and at scale 15, then shrinks toward the depth
        // scale of its target.
        transform.position = new Vector3(0, -3, 0);
        transform.localScale = Vector3.one * 15;
        this.targetObject = targetObject;
        // Pooled cakes keep field values from their previous throw, so the vertical offset is
        // cleared here. Only the middle and running branches set it again.
        yDelay = 0;
        switch (targetObject.tag)
        {
            case "Cake":
                speed = cakeTargetSpeed;
                ShootAtCake(targetObject);
                break;
            case "BackCharacter":
                speed = backTargetSpeed;
                // Leads the target against the scroll: a target moving at ObjectsMover.movingSpeed
                // travels speed × movingSpeed during the flight. For example, 0.25 × 4 gives an
                // aim point 1 unit left of the target's current x.
                xDelay = -speed * ObjectsMover.movingSpeed;
                finalScale = CakeProperties.GetBackScale();
                ShootAtCharacter(1);
                break;
            case "MiddleCharacter":
                yDelay = 1.4f;
                speed = middleTargetSpeed;
                xDelay = -speed * ObjectsMover.movingSpeed;
                finalScale = CakeProperties.GetMiddleScale();
                ShootAtCharacter(1);
                break;
            case "FrontCharacter":
                speed = frontTargetSpeed;
                xDelay = -speed * ObjectsMover.movingSpeed;
                // Front targets get ten times the usual lead. For example, with a speed of 0.2 and
                // a movingSpeed of 4, the lead goes from -0.8 to -8.
                xDelay *= 10;
                finalScale = CakeProperties.GetFrontScale();
                ShootAtCharacter(1);
                break;
            case "RunningCharacter":
                yDelay = 1.4f;
                speed = middleTargetSpeed;
                float movingSpeed = targetObject.GetComponent<MiddleCharacter>().properties.speed;
                // Running characters use their own speed and a positive lead. For example, 0.22 ×
                // 0.5 puts the aim point 0.11 to the right.
                xDelay = speed * movingSpeed;
                finalScale = CakeProperties.GetMiddleScale();
                ShootAtCharacter(1);
                break;
            case "Bonus":
                speed = middleTargetSpeed;
                xDelay = -speed * ObjectsMover.movingSpeed;
                finalScale = CakeProperties.GetMiddleScale();
                ShootAtBonus();
                break;
            case "Obstacle":
            case "Building":
                speed = backTargetSpeed;
                xDelay = -speed * ObjectsMover.movingSpeed;
                finalScale = CakeProperties.GetBackScale();
                ShootAtPoint();
                break;
            // An unknown tag hides the cake at once, but the time-out below is still scheduled.
            default:
                Debug.LogError("Apropriate shoot function is not found. Use tag to specify function.");
                Deactivate();
                break;
        }
        // Runs in unscaled time, because the third argument ignores Time.timeScale. RemoveCake
        // kills this call when the cake lands, so it only hides cakes whose hit has not fired
        // within half a second.
        emergencyDeactivating = DOVirtual.DelayedCall(0.5f, () =>
        {
            Deactivate();
        }, true);
        initTime = Time.timeSinceLevelLoad;
    }

    private void Update()
    {
        // Counts from initTime, which is set at the end of each Initialize. After two
        // seconds the cake is hidden whatever its tweens are doing.
        if (Time.timeSinceLevelLoad - initTime > 2)
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Throws at a bare world point with a fixed 0.5 s flight. It aims 1 unit above the point,
    /// leads by 0.5 × movingSpeed and lands at the back depth scale.
    /// </summary>
    public void Initialize(Vector3 worldPoint)
    {
        speed = 0.5f;
        transform.position = new Vector3(0, -3, 0);
        transform.localScale = new Vector3(5, 5, 5);
        xMove = transform.DOMoveX(worldPoint.x - speed * ObjectsMover.movingSpeed, speed);
        yMove = transform.DOMoveY(worldPoint.y + 1, speed);
        scaleMove = transform.DOScale(CakeProperties.GetBackScale(), speed).OnComplete(() =>
        {
            RemoveCake();
            if (PlayerBehaviour.pb.jollyRogerBonus)
            {
                Bonuses.StartJollyRoger();
            }
        });
        initTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Predicts where a growing cake and the shrinking thrown cake meet. The target grows across
    /// the back-to-final scale range in targetCake.speed seconds, and the thrower crosses it in
    /// speed seconds, so the meeting time is the growth already done divided by the sum of both
    /// rates. For example, with target scale 1.4, back 0.2, final 5, speed 0.2 and target speed 2:
    /// 1.2 / (24 + 2.4) ≈ 0.045 s, and bender = 1.4 + 0.045 × 2.4 ≈ 1.51.
    /// </summary>
    public void ShootAtCake(GameObject target)
    {
        // This checks the field set by Initialize, which there is the same object as target.
        if (targetObject != null)
        {
            Cake targetCake = target.GetComponent<Cake>();
            Vector3 cakeExpectedPosition = target.transform.position;
            Vector3 targetCurrentScale = target.transform.lossyScale;
            float targetScaleMove = targetCurrentScale.x - CakeProperties.backStartScale;
            float throwerScaleMove = (CakeProperties.finalScale - CakeProperties.backStartScale) / speed;
            float targetDistanceScaleMove = (CakeProperties.finalScale - CakeProperties.backStartScale) / targetCake.speed;
            float scaleMovingTime = targetScaleMove / (targetDistanceScaleMove + throwerScaleMove);
            // A cake still exactly at backStartScale gives a zero meeting time, so a fixed 0.25 s
            // flight is used instead.
            if (scaleMovingTime == 0)
            {
                scaleMovingTime = backTargetSpeed;
            }
            float bender = targetCurrentScale.x + scaleMovingTime * targetDistanceScaleMove;
            xMove = transform.DOMoveX(cakeExpectedPosition.x, scaleMovingTime);
            yMove = transform.DOMoveY(cakeExpectedPosition.y, scaleMovingTime);
            // The move tweens were already created with the unclamped time, so only the scale
            // tween, and with it the hit callback, is stretched to at least 0.15 s.
            if (scaleMovingTime < 0.1)
            {
                scaleMovingTime = 0.15f;
            }
            // Stops any earlier scale tween that is still running on this transform so that two
            // scale tweens do not run at once.
            if (scaleMove != null && scaleMove.IsActive())
            {
                scaleMove.Pause();
            }
            scaleMove = transform.DOScale(new Vector3(bender, bender, bender), scaleMovingTime).OnComplete(() =>
            {
                // A destroyed Unity object compares equal to null here, so a target removed during
                // the flight is skipped.
                if (targetCake != null)
                {
                    targetCake.ReduseLifes(1);
                }
                RemoveCake();
                if (PlayerBehaviour.pb.jollyRogerBonus)
                {
                    Bonuses.StartJollyRoger();
                }
            });
        }
    }

    /// <summary>
    /// Aims at the target's position at the moment of the throw plus the offsets chosen in
    /// Initialize. The damage reaches the target through SendMessage, which by default logs an
    /// error if no component on the target has ReduseLifes.
    /// </summary>
    public void ShootAtCharacter(int damage)
    {
        xMove = transform.DOMoveX(targetObject.transform.position.x + xDelay, speed);
        yMove = transform.DOMoveY(targetObject.transform.position.y + yDelay, speed);
        scaleMove = transform.DOScale(finalScale, speed).OnComplete(() =>
        {
            RemoveCake();
            targetObject.SendMessage("ReduseLifes", damage);
            if (PlayerBehaviour.pb.jollyRogerBonus)
            {
                Bonuses.StartJollyRoger();
            }
        });
    }

    /// <summary>
    /// Same flight as a character hit, without a vertical offset. On landing it sends UseBonus with
    /// the value 1 instead of damage.
    /// </summary>
    public void ShootAtBonus()
    {
        xMove = transform.DOMoveX(targetObject.transform.position.x + xDelay, speed);
        yMove = transform.DOMoveY(targetObject.transform.position.y, speed);
        scaleMove = transform.DOScale(finalScale, speed).OnComplete(() =>
        {
            RemoveCake();
            targetObject.SendMessage("UseBonus", 1);
            if (PlayerBehaviour.pb.jollyRogerBonus)
            {
                Bonuses.StartJollyRoger();
            }
        });
    }

    /// <summary>
    /// Scenery hits only splash; nothing is sent to the target.
    /// </summary>
    public void ShootAtPoint()
    {
        xMove = transform.DOMoveX(targetObject.transform.position.x + xDelay, speed);
        yMove = transform.DOMoveY(targetObject.transform.position.y, speed);
        scaleMove = transform.DOScale(finalScale, speed).OnComplete(() =>
        {
            RemoveCake();
            if (PlayerBehaviour.pb.jollyRogerBonus)
            {
                Bonuses.StartJollyRoger();
            }
        });
    }

    /// <summary>
    /// Moves the cake under the game ground and kills the time-out so the splash is not hidden
    /// early. It then hides the cake sprite, shows child 0 as the splash and deactivates everything
    /// after 1 s. This relies on the splash being the first child.
    /// </summary>
    public void RemoveCake()
    {
        transform.SetParent(GameManager.gm.gameGround.transform);
        emergencyDeactivating.Kill();
        GetComponent<SpriteRenderer>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(true);
        DOVirtual.DelayedCall(1, Deactivate);
        OBTAVEL.AudioController.PlaySound("berry_hit", OBTAVEL.StreamGroup.FX);
    }

    /// <summary>
    /// Restores the sprite and hides the splash so the next throw starts clean. Going inactive is
    /// what returns the object to its pool, since pools hand out inactive objects.
    /// </summary>
    private void Deactivate()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        transform.GetChild(0).gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
