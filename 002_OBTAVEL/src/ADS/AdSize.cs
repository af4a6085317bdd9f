/*
 * Describes ad sizes in density-independent units and converts them to pixels. The preset sizes
 * are shared static instances, but equality compares width and height, so any new AdSize(1, 1)
 * also counts as Smart_banner. ConvertToPixels scales by Screen.dpi / 160.
 */
using UnityEngine;

namespace OBTAVEL.ADS{

    public class AdSize {

        /// <summary>
        /// The 1x1 size is a marker rather than a real size: AdUtils gives a smart banner the full
        /// screen width and a height of 40 scaled units.
        /// </summary>
        public static readonly AdSize Smart_banner = new AdSize(1, 1);

        public static readonly AdSize Standard_banner_320x50 = new AdSize(320, 50);

        public static readonly AdSize Large_banner_320x100 = new AdSize(320, 100);

        public static readonly AdSize IAB_medium_rectangle_300x250 = new AdSize(300, 250);

        public static readonly AdSize IAB_fullsize_banner_468x60 = new AdSize(468, 60);

        public static readonly AdSize IAB_leaderboard_728x90 = new AdSize(728, 90);

        public static readonly AdSize IAB_SkyScraper_160x600 = new AdSize(160, 600);

        public static readonly AdSize Native_banner_minimal_320x80 = new AdSize(320, 80);
        
        public readonly int w;
        public readonly int h;

        public AdSize(int w, int h) {
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// The reference check also covers both sides being null. After it, a single null side
        /// gives false, so comparing with null never dereferences.
        /// </summary>
        public static bool operator ==(AdSize s1, AdSize s2){
            if (System.Object.ReferenceEquals(s1, s2))
                return true;

            if (((object)s1 == null) || ((object)s2 == null))
                return false;

            return (s1.w == s2.w) && (s1.h == s2.h);
        }

        public static bool operator != (AdSize s1, AdSize s2){
            return !(s1 == s2);
        }

        public Vector2 ConvertToPixels(){
            Vector2 viewSize = new Vector2(w, h);
            // Example: at 320 dpi the scale is 2, so 320x50 becomes 640x100 pixels. Unity reports
            // a dpi of 0 when it is unknown, which gives a zero vector.
            float scale = Screen.dpi / 160;
            return viewSize * scale;
        }

        public static Vector2 ConvertToPixels(AdSize size){
            if (size == null)
                return Vector2.zero;

            return size.ConvertToPixels ();
        }

        public Vector2 ToVector2(){
            return new Vector2 (w, h);
        }

        /// <summary>
        /// Unlike the static ConvertToPixels, this cast dereferences size and throws
        /// NullReferenceException on null.
        /// </summary>
        public static explicit operator Vector2(AdSize size){
            return new Vector2 (size.w, size.h);
        }

        public override string ToString()
        {
            return "(" + w + " : " + h + ")";
        }

        public override bool Equals(object obj){
            if (!(obj is AdSize))
                return false;

            AdSize adSize = (AdSize)obj;

            return
                w == adSize.w &&
                h == adSize.h;
        }

        public override int GetHashCode()
        {
            var hashCode = -1930607363;
            hashCode = hashCode * -1521134295 + w.GetHashCode();
            hashCode = hashCode * -1521134295 + h.GetHashCode();
            return hashCode;
        }
    }
}
