// Scene Map: a point for each game scene in the order a player meets them, a dotted way between each two,
// and the way back to the main menu.
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		[Scene("Map")]
		static void Map()
		{
			Camera2D();
			var canvas = Navigation.UICanvas();
			// Ways are created before points, so as earlier siblings on the same canvas they are
			// drawn beneath the points.
			var ways = Navigation.UI("Ways", canvas, Vector2.zero, Vector2.zero).transform;
			var points = Navigation.UI("Points", canvas, Vector2.zero, Vector2.zero).transform;
			// Five rows of five, a row left to right and the next back.
			Vector2 Place(int i) => new Vector2(-500 + (i / 5 % 2 == 0 ? i % 5 : 4 - i % 5) * 250, 250 - i / 5 * 120);
			// Place(i) uses row i / 5 and column i % 5, with the column reversed on odd rows.
			// Columns run from x -500 to 500 in steps of 250, and rows run down from y 250 in
			// steps of 120. Example: i = 4 gives (500, 250), i = 5 gives (500, 130) directly below
			// it, and i = 7 gives (0, 130).
			for (int i = 0; i < game_order.Length; i++) {
				// The last point gets no way after it, so there is one fewer way than points.
				if (i + 1 < game_order.Length) {
					var way = Navigation.UI("Way" + (i + 1), ways, Vector2.zero, Vector2.zero, typeof(MapWay));
					// k = 1 to 4 places four 12 by 12 dots at 20, 40, 60 and 80 percent of the
					// way, leaving both ends to the points.
					for (int k = 1; k < 5; k++)
						Navigation.UI("Dot", way.transform, Vector2.Lerp(Place(i), Place(i + 1), k / 5f), new Vector2(12, 12), typeof(Image)).GetComponent<Image>().raycastTarget = false;
					Set(way.GetComponent<MapWay>(), "_fadeDuration", 2f);
				}
				var point = Navigation.UI(game_order[i].ToString(), points, Place(i), new Vector2(90, 90), typeof(Image), typeof(Button), typeof(Animator), typeof(GoToSceneButton));
				point.GetComponent<GoToSceneButton>().target = game_order[i];
				var parts = new ButtonParts {
					enableIcon = Navigation.UI("Enabled", point.transform, Vector2.zero, new Vector2(80, 80), typeof(Image)).GetComponent<Image>(),
					disableIcon = Navigation.UI("Disabled", point.transform, Vector2.zero, new Vector2(80, 80), typeof(Image)).GetComponent<Image>()
				};
				// Both icons ignore raycasts, so taps reach the point's own Image and Button. The
				// enabled icon starts fully transparent.
				parts.enableIcon.raycastTarget = parts.disableIcon.raycastTarget = false;
				parts.enableIcon.color = Color.clear;
				var map_point = point.AddComponent<MapPoint>();
				Set(map_point, "_buttonParts", parts);
				Set(map_point, "_autoLoadingTime", 4f);
				Set(map_point, "_pulsationValue", new Vector3(0.1f, 0.1f, 0));
			}
			var controller = new GameObject("MapController", typeof(PeriodController));
			Set(controller.GetComponent<PeriodController>(), "_period", 10f);
			var map = controller.AddComponent<MapController>();
			Set(map, "_pointsContainer", points);
			Set(map, "_waysContainer", ways);
			// The back button goes to MainMenu, and its SwitchBackToScene also targets MainMenu.
			var back = Navigation.UIButton<GoToSceneButton>("Back", canvas, new Vector2(-580, 310), new Vector2(80, 80));
			back.target = Scenes.MainMenu;
			back.gameObject.AddComponent<SwitchBackToScene>().target_scene = Scenes.MainMenu;
		}
	}
}
