/*
 * Estimates where and how big a banner appears on screen, mainly for drawing debug rectangles with
 * IMGUI. The screen's aspect ratio picks an entry from a fixed table of reference resolutions,
 * each with a measured banner width. That entry's scale is stretched by comparing the screen's
 * longer side with the reference's longer side. GetBannerTopLeftCorner then anchors the resulting
 * pixel size, with y counted down from the top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.ADS
{
    public static class AdUtils{

		/// <summary>
		/// One reference resolution. aspect is width over height, and banner_scale is the observed
		/// banner width over 320; for example, 640 px at 2048x1536 gives 2.
		/// </summary>
		class BannerProp{
			public float aspect;
			public float banner_scale;
			public Vector2 resolution;

			public BannerProp(Vector2 banner_size, Vector2 resolution){
				aspect = resolution.x / resolution.y;
				this.resolution = resolution;
				banner_scale = banner_size.x / 320;
			}

			/// <summary>
			/// Compares the longer sides, so orientation does not matter: 2280 against 1280 gives
			/// 1.78125.
			/// </summary>
			public float GetScreenScale(float width, float height){				
				return Mathf.Max (width, height) / Mathf.Max (resolution.x, resolution.y);
			}

            public Vector2 GetAdSizeOnScreen(AdSize ad_size, float screen_width, float screen_height){
                float zoom = GetScreenScale (screen_width, screen_height);
                float size_scale = banner_scale * zoom;

                // Null lands here too, because == returns false for null against Smart_banner.
                // Smart banners take the live Screen.width whatever width was passed in.
                if(ad_size == AdSize.Smart_banner || ad_size == null)
                    return new Vector2(Screen.width, 40 * size_scale);

                return (Vector2)ad_size * size_scale;
            }
		}


		/// <summary>
		/// Sorted by ascending aspect (1.33, 1.67, 1.78, 2.0, 2.06); GetBannerProp's scan depends
		/// on that order.
		/// </summary>
		static List<BannerProp> banner_aspects;

		static AdUtils(){
			banner_aspects = new List<BannerProp>(){
				new BannerProp(new Vector2(640,100), new Vector2(2048,1536)),
				new BannerProp(new Vector2(480,75), new Vector2(800,480)),
				new BannerProp(new Vector2(960,150) * 1.1f, new Vector2(1920,1080)),
				new BannerProp(new Vector2(640,100), new Vector2(1280,640)),
				new BannerProp(new Vector2(480,75) * 1.1f, new Vector2(1110,540)),
			};
        }

        public static Vector2 GetBannerTopLeftCorner(this AdPosition ad_position, Vector2 ad_size_px)
        {
            Vector2 pos = Vector2.zero;

            switch (ad_position)
            {
                case AdPosition.Bottom_Centered:
                    // Bottom rows subtract the banner height because y grows downward. Undefined
                    // matches no case and yields (0, 0).
                    pos.y = Screen.height - ad_size_px.y;
                    pos.x = Screen.width * 0.5f - ad_size_px.x * 0.5f;
                    break;
                case AdPosition.Top_Centered:
                    pos.y = 0;
                    pos.x = Screen.width * 0.5f - ad_size_px.x * 0.5f;
                    break;
                case AdPosition.Bottom_Left:
                    pos.y = Screen.height - ad_size_px.y;
                    pos.x = 0;
                    break;
                case AdPosition.Bottom_Right:
                    pos.y = Screen.height - ad_size_px.y;
                    pos.x = Screen.width - ad_size_px.x;
                    break;
                case AdPosition.Top_Left:
                    pos.y = 0;
                    pos.x = 0;
                    break;
                case AdPosition.Top_Right:
                    pos.y = 0;
                    pos.x = Screen.width - ad_size_px.x;
                    break;
                case AdPosition.Middle_Centered:
                    pos.y = Screen.height * 0.5f - ad_size_px.y * 0.5f;
                    pos.x = Screen.width * 0.5f - ad_size_px.x * 0.5f;
                    break;
                case AdPosition.Middle_Left:
                    pos.y = Screen.height * 0.5f - ad_size_px.y * 0.5f;
                    pos.x = 0;
                    break;
                case AdPosition.Middle_Right:
                    pos.y = Screen.height * 0.5f - ad_size_px.y * 0.5f;
                    pos.x = Screen.width - ad_size_px.x;
                    break;
            }

            return pos;
        }

		/// <summary>
		/// Takes the first entry whose aspect is at least the given one, then steps back if the
		/// previous entry is strictly closer. Aspects above every entry leave the loop with the
		/// last index, and aspects below every entry give the first. Null comes back only for an
		/// empty table.
		/// </summary>
		static BannerProp GetBannerProp(float aspect){
			int prop = -1;
			for (int i = 0; i < banner_aspects.Count; i++) {
				prop = i;

				if (aspect <= banner_aspects [prop].aspect) {

					// Example: aspect 1.9 stops at 2.0. Since 1.9 - 1.78 = 0.12 is not below 2.0 -
					// 1.9 = 0.1, the 1280x640 entry stays. A tie also keeps the later entry.
					if (prop > 0) {
						//If we're between 2 resolutions take the nearest to it's aspect ratio
						if (aspect - banner_aspects [prop - 1].aspect < banner_aspects [prop].aspect - aspect)
							prop--;
						break;
					} else
						break;
				} else
					continue;
			}

			if (prop < 0)
				return null;

			return banner_aspects [prop];
		}

        public static Vector2 GetAdSizeForScreen(this AdSize ad_size, float screen_width, float screen_height){
            // Uses the longer side over the shorter one, so portrait and landscape screens match
            // the same entry. Example: 1920x1080 gives 1.78, which picks the 1920x1080 entry with
            // zoom 1 and scale 3.3, so 320x50 becomes 1056x165.
            BannerProp prop = GetBannerProp(Mathf.Max(screen_width, screen_height) / Mathf.Min(screen_width, screen_height));
			if (prop != null)
				return prop.GetAdSizeOnScreen (ad_size, screen_width, screen_height);

			return Vector2.zero;
		}

        public static Vector2 GetAdSizeForCurrentScreen(this AdSize ad_size)
        {
            return ad_size.GetAdSizeForScreen(Screen.width, Screen.height);
        }
        
        public static void DrawBannerRectGUI(AdSize banner_size, AdPosition banner_pos, float aspect = 0, Color color = default(Color), string label = ""){
            if (banner_size == null)
                banner_size = AdSize.Standard_banner_320x50;

            // GUI.Button draws immediately, so this only works from OnGUI. An aspect of 0 means
            // the current screen is used.
            GUI.Button (GetBannerRect(banner_size, banner_pos, aspect, color), label + banner_size.ToString() + "\nDebug content overlap at\n800x480 and 2960x1440 resolutions" );
        }

        public static Rect GetBannerRect(AdSize banner_size,  AdPosition banner_pos, int width, int height) {
            Vector2 size = banner_size.GetAdSizeForScreen(width, height);
            // The size uses width and height, but the corner is still placed against the live
            // Screen size.
            Vector2 pos = banner_pos.GetBannerTopLeftCorner(size);
			return new Rect (pos.x, pos.y, size.x, size.y);
		}

        public static Rect GetBannerRect(AdSize banner_size, AdPosition banner_pos, float aspect){
			Vector2 size = Vector2.zero;

			// A nonzero aspect only picks the table entry. Zoom still comes from the current
			// Screen size, and when no entry matches the size stays zero.
			if (aspect == 0)
				size = banner_size.GetAdSizeForCurrentScreen();
			else {
				BannerProp prop = GetBannerProp(aspect);
				if (prop != null)
					size = prop.GetAdSizeOnScreen (banner_size, Screen.width, Screen.height);
			}

            Vector2 pos = banner_pos.GetBannerTopLeftCorner(size);
			return new Rect (pos.x, pos.y, size.x, size.y);
		}

		public static Rect GetBannerRect(AdSize banner_size,  AdPosition banner_pos, float aspect, Color color){
			// default(Color) is transparent black, so it stands for no colour given. GUI.color is
			// global and stays half transparent for later GUI calls until something resets it.
			if (color == default(Color))
				color = Color.white;
			color.a = 0.5f;
			GUI.color = color;
			return GetBannerRect (banner_size, banner_pos, aspect);
		}
    }
}
