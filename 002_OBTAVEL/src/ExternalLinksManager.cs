/*
 * Keeps a list of registered link views and shows at most one of them: the newest non-static link,
 * or the newest link if all are static, or none while a full-screen ad is flagged. Each change
 * re-evaluates the list and reports through OnExternalLinksVisible whether any link or the ad is
 * visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace OBTAVEL
{
public static class ExternalLinksManager
{

	private static List<IExternalLinkView> links_list = new List<IExternalLinkView>();

	public static Action<bool> OnExternalLinksVisible;
	private static bool fullscreen_banner_shown;

	public static void FullScreenAdVisible( bool visible )
	{
		fullscreen_banner_shown = visible;
		UpdateLinks();
	}

	public static void AddLink( IExternalLinkView externalLink )
	{
		if (!links_list.Contains( externalLink )) {
			links_list.Add( externalLink );
			UpdateLinks();
		}
	}

	public static void DeleteLink( IExternalLinkView externalLink )
	{
		if (links_list.Contains( externalLink )) {
			links_list.Remove( externalLink );
			UpdateLinks();
		}
	}

	private static void UpdateLinks()
	{
		int visible_index = -1;
		if (links_list.Count > 0) {
			if (!fullscreen_banner_shown) {
				// Example: [A static, B not, C static] picks B, while [A, C] with both static
				// picks C.
				for (int i = links_list.Count-1; i >= 0; i--) {
					if (!links_list[i].IsStatic) {
						visible_index = i;
						break;
					}
				}
				if (visible_index < 0) visible_index = links_list.Count - 1;
			}
			ShowLink( visible_index );
		}
		ExternalLinkVisible( visible_index >= 0 || fullscreen_banner_shown );
	}

	private static void ShowLink( int link_index )
	{
		for (int i = 0; i < links_list.Count; i++) {
			// A view that throws is logged, so the remaining views still get updated.
			try {
				links_list[i].Show( link_index == i );
			} catch (Exception e) {
				Utils.LogException( e, "ExternalLinksManager" );
			}
		}
	}

	private static void ExternalLinkVisible( bool param )
	{
		if (OnExternalLinksVisible != null) {
			OnExternalLinksVisible( param );
		}
	}

}

}
