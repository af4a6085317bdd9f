/*
 * Holds the parameter names of each ad provider and maps them to and from positions. all_params
 * groups the names by provider with an empty string between groups, so indexes count those
 * separators. FromObsoleteOrder turns an index in the obsolete ordering into a name, which the
 * string indexer can then turn into a current index.
 */
namespace OBTAVEL.ADS {
	public class ProviderParams {
        public const string HOME_ADS_VALUE = "HOME";
        public const string DEMO_ADS_VALUE = "DEMO";

		//!!! MAKE Changes to OnParamNamesParsed on ExternalLinksManager when adding new parameteres here!!!
		public const string NEATPLUG_BANNER_ID = "NEATPLUG_BANNER_ID";
		public const string NEATPLUG_INTERSTITIAL_ID = "NEATPLUG_INTERSTITIAL_ID";
		
		public const string HOMEADS_BANNER_ID = "HOMEADS_BANNER_ID";
		public const string HOMEADS_INTERSTITIAL_ID = "HOMEADS_INTERSTITIAL_ID";
		public const string HOMEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL = "HOMEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL";
		
		public const string GOOGLEADS_BANNER_ID = "GOOGLEADS_BANNER_ID";
		public const string GOOGLEADS_INTERSTITIAL_ID = "GOOGLEADS_INTERSTITIAL_ID";
		public const string GOOGLEADS_NATIVE_ID = "GOOGLEADS_NATIVE_ID";
		public const string GOOGLEADS_REWARDED_ID = "GOOGLEADS_REWARDED_ID";
		public const string GOOGLEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL = "GOOGLEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL";
		public const string GOOGLEADS_VUNGLE_PLACEMENT_ID_REWARDED = "GOOGLEADS_VUNGLE_PLACEMENT_ID_REWARDED";

		public const string MIDGAD_BANNER_ID = "MIDGAD_BANNER_ID";
		public const string MIDGAD_INTERSTITIAL_ID = "MIDGAD_INTERSTITIAL_ID";
		public const string MIDGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL = "MIDGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL";
		
		public const string HIGHGAD_BANNER_ID = "HIGHGAD_BANNER_ID";
		public const string HIGHGAD_INTERSTITIAL_ID = "HIGHGAD_INTERSTITIAL_ID";
		public const string HIGHGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL = "HIGHGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL";
		
		public const string APPODEAL_APPKEY = "APPODEAL_APPKEY";
		
		public const string MOBFOX_BANNER_ID = "MOBFOX_BANNER_ID";
		public const string MOBFOX_INTERSTITIAL_ID = "MOBFOX_INTERSTITIAL_ID";
		
		public const string KIDOZ_PUB_ID = "KIDOZ_PUB_ID";
		public const string KIDOZ_SECURITY_TOKEN = "KIDOZ_SECURITY_TOKEN";

		/// <summary>
		/// Example: index 2 is a separator and index 3 is GOOGLEADS_BANNER_ID.
		/// </summary>
		readonly string[] all_params = new string[]{NEATPLUG_BANNER_ID, NEATPLUG_INTERSTITIAL_ID, "",
												GOOGLEADS_BANNER_ID, GOOGLEADS_INTERSTITIAL_ID, GOOGLEADS_NATIVE_ID, GOOGLEADS_REWARDED_ID, GOOGLEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL, GOOGLEADS_VUNGLE_PLACEMENT_ID_REWARDED, "",
												HIGHGAD_BANNER_ID, HIGHGAD_INTERSTITIAL_ID, HIGHGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL, "",
												MIDGAD_BANNER_ID, MIDGAD_INTERSTITIAL_ID, MIDGAD_VUNGLE_PLACEMENT_ID_INTERSTITIAL, "",
												HOMEADS_BANNER_ID, HOMEADS_INTERSTITIAL_ID, HOMEADS_VUNGLE_PLACEMENT_ID_INTERSTITIAL, "",
												APPODEAL_APPKEY, "",
												MOBFOX_BANNER_ID, MOBFOX_INTERSTITIAL_ID, "",
												KIDOZ_PUB_ID, KIDOZ_SECURITY_TOKEN};

		public string this [int index]{
			get{
				// Indexes past the end give "####". A negative index passes this check and throws
				// IndexOutOfRangeException.
				if (all_params.Length > index)
					return all_params [index];

				return "####";
			}
		}

		public int this [string param_name]
		{
			get {
				// A linear search that returns the first match. "" matches the first separator at
				// 2, and null or unknown names give -1.
				for(int i = 0; i < all_params.Length; i++){
					if (all_params[i].Equals(param_name))
						return i;
				}

				return -1;
			}
		}

        public static string FromObsoleteOrder(int obsolete_index)
        {
			// Builds the table on every call, and an index outside 0 to 17 throws. Example: 6
			// gives GOOGLEADS_BANNER_ID, which the string indexer maps to 3. The HOMEADS native
			// and rewarded names here are not in all_params, so they map to -1.
			return new string[] { HOMEADS_BANNER_ID, HOMEADS_INTERSTITIAL_ID, "HOMEADS_NATIVE_ID", "HOMEADS_REWARDED_ID",
                NEATPLUG_BANNER_ID, NEATPLUG_INTERSTITIAL_ID,
                GOOGLEADS_BANNER_ID, GOOGLEADS_INTERSTITIAL_ID, GOOGLEADS_NATIVE_ID, GOOGLEADS_REWARDED_ID,
                MOBFOX_BANNER_ID, MOBFOX_INTERSTITIAL_ID,
                KIDOZ_PUB_ID, KIDOZ_SECURITY_TOKEN,
                MIDGAD_BANNER_ID, MIDGAD_INTERSTITIAL_ID,
                HIGHGAD_BANNER_ID, HIGHGAD_INTERSTITIAL_ID }
                [obsolete_index];
        }

		public static implicit operator string[](ProviderParams p){
			// Returns the array itself, so writes through it change this instance's parameter
			// list; readonly only stops the field from being reassigned.
			return p.all_params;
		}
	}
}
