/*
 * Moves the main camera, either by tweening or snapping to a target position and orthographic
 * size, or by aligning its edge with a sprite's edge.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    [SerializeField] private float _focusDuration;

    public void FocusOn(Vector3 target, float orthographicSize, TweenCallback OnComplete = null, FocusMode mode = FocusMode.Slow)
    {
        Camera camera = Camera.main;
        // Only x and y follow the target. The camera keeps its own depth so it still renders the
        // scene.
        target.z = Camera.main.transform.position.z;

        if (mode == FocusMode.Quick)
        {
            camera.transform.position = target;
            camera.orthographicSize = orthographicSize;
            // In Quick mode the callback runs synchronously, before FocusOn returns.
            if (OnComplete != null) OnComplete();
        }
        else
        {
            Sequence camera_seq = DOTween.Sequence();
            camera_seq.Append(camera.transform.DOMove(target, _focusDuration).SetEase(Ease.Linear));
            // Position and size change in parallel with linear easing, both over _focusDuration.
            camera_seq.Join(camera.DOOrthoSize(orthographicSize, _focusDuration).SetEase(Ease.Linear));
            camera_seq.OnComplete(OnComplete);
        }

        
    }

    public void SnapToSide(SnapSide side, SpriteRenderer spriteRenderer)
    {
        Vector3 position = Camera.main.transform.position;

        // Only x changes, so the vertical framing stays as it was.
        position.x = GetPositionNearSide(side, spriteRenderer);        
        
        Camera.main.transform.position = position;
    }

    public float GetPositionNearSide(SnapSide side, SpriteRenderer spriteRenderer)
    {               
        float object_border = side == SnapSide.Left ? spriteRenderer.bounds.min.x : spriteRenderer.bounds.max.x;
        
        // orthographicSize is half the view height, so this gives half the view width. For
        // example, size 5 at 1920×1080 gives 5·1920/1080 ≈ 8.89.
        float camera_width = Camera.main.orthographicSize * Screen.width / Screen.height;

        // Moving the centre half a view width inward lines the camera's edge up with the sprite's
        // edge. For example, a left border of -20 with a half width of 8.89 puts the centre at
        // -11.11.
        return object_border + (side == SnapSide.Left ? camera_width : -camera_width);
    }   

    public void SetFocusDuration(float focusDuration)
    {
        _focusDuration = focusDuration;
    }
}
