/*
 * Sizes and places a BoxCollider2D over the ad banner. The camera turns the banner's pixel size
 * into a world size, a margin enlarges it, and the collider is offset so it reaches inward from
 * the banner's screen anchor. Updates arrive through the banner events handled by the base class.
 */
#region Using

using OBTAVEL.ADS;
using UnityEngine;
using OBTAVEL;

#endregion

namespace OBTAVEL.ADS
{
    /// <summary>
    /// Script for set Box Collider On banner panel. Add script to BoxCollider2D.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    [AddComponentMenu("OBTAVEL Utile/Banner Pannel Collider", 100)]
    public class BannerPannelCollider : BannerListener
    {
        #region Public Fields

        /// <summary>
        /// The margin from banner to collider border.
        /// In persent 1 = 100. So in code you should add 0.1f for 10% margin.
        /// </summary>
        public float margin = 0.2f;

        #endregion

        #region Private Fields

        private BoxCollider2D collider2d;
        private Camera mainCamera;

        #endregion

        #region Private Method

        private void Awake()
        {
            collider2d = GetComponent<BoxCollider2D>();
            // Falls back to any camera in the scene when none is tagged main; with no camera at
            // all the collider gets zero size.
            mainCamera = Camera.main;
            if(!mainCamera)
            {
                mainCamera = Object.FindObjectOfType<Camera>();
            }
        }

        protected override void BannerUpdated(Vector2 sz, Vector2 anchor)
        {
            if(collider2d != null)
            {
                Vector2 size = Vector2.zero;
                Vector2 anchor_poins = Vector2.zero;

                if(mainCamera)
                {
                    // The world size is the difference between the world points of the banner's
                    // pixel corner and of the screen origin.
                    Vector2 upper_right = mainCamera.ScreenToWorldPoint(sz);
                    Vector2 lower_left = mainCamera.ScreenToWorldPoint(Vector2.zero);

                    size = upper_right - lower_left;

                    anchor_poins = new Vector2(Screen.width * anchor.x, Screen.height * anchor.y);
                    anchor_poins = mainCamera.ScreenToWorldPoint(anchor_poins);
                }

                Vector2 banner_offset = size * 0.5f; 

                // Both sides grow by the same amount, based on the height: a size of (6, 1) with
                // margin 0.2 becomes (6.2, 1.2).
                size.x += size.y * margin;
                size.y += size.y * margin;

                collider2d.size = size;

                // The offset uses the half size from before the margin. Anchor fractions 0, 0.5
                // and 1 give factors 1, 0 and -1, so a bottom-center banner of height 1 gets the
                // offset (0, 0.5) and covers upward from the bottom edge.
                anchor *= -2;
                banner_offset.x *= anchor.x + 1;
                banner_offset.y *= anchor.y + 1;
                collider2d.offset = banner_offset;

                // The object moves to the world point of the anchor, for example the bottom center
                // of the screen.
                transform.position = anchor_poins;

            }
        }

        #endregion
    }
}
