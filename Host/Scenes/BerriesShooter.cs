// The berry fight: a ground scrolling left with spawn points for the back row, pools of middle and front kids,
// berries, the player's berries, floating texts, splashes and bonus boxes, the border triggers and the game's UI.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		// An object built asleep so that its Awake sees the fields bound before it is woken.
		static T Asleep<T>(string name, System.Action<T> bind) where T : Component
		{
			var go = new GameObject(name);
			// AddComponent on an inactive object puts off Awake until the SetActive(true) below;
			// the object then stays active.
			go.SetActive(false);
			var c = go.AddComponent<T>();
			bind(c);
			go.SetActive(true);
			return c;
		}

		/// <summary>
		/// An object made by Child with a trigger BoxCollider2D of w by h, tagged as given; body
		/// adds a kinematic Rigidbody2D, which the looper and both borders get.
		/// </summary>
		static GameObject Trigger(string name, Transform parent, float w, float h, string tag = "Untagged", bool body = false)
		{
			var go = Child(name, parent, typeof(BoxCollider2D));
			go.tag = tag;
			// On Ignore Raycast, so raycasts with the default layer mask pass through it.
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			var box = go.GetComponent<BoxCollider2D>();
			box.size = new Vector2(w, h);
			box.isTrigger = true;
			if (body)
				go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			return go;
		}

		static Image[] LifeBar(Transform parent, out Slider slider)
		{
			var bar = UI("LifeBar", parent, 0, 2.2f, 1.5f, 0.2f, typeof(Slider));
			slider = bar.GetComponent<Slider>();
			// The three images come back in this order, which Kid and CakePrefab read as 0, 1 and
			// 2.
			return new[] { "Background", "Fill", "Border" }.Select(n => UI(n, bar.transform, 0, 0, 1.5f, 0.2f, typeof(Image)).GetComponent<Image>()).ToArray();
		}

		/// <summary>
		/// The clip set shared by the back, middle and front kids.
		/// </summary>
		static readonly (string, float)[] kid_clips = { ("look_out", 1f), ("look_out_idel", 1f), ("look_out_shoot", 0.6f), ("shoot", 0.6f), ("walk", 1f),
			("Idle", 1.5f), ("gets_hit", 0.4f), ("shooter_fall", 0.6f), ("laugh_lying", 1.5f), ("laugh", 1.5f) };

		// A kid of one row: the skeleton with its person parts as child 0, a collider, a life bar and where its berry appears.
		static T Kid<T>(string name, string tag, Transform parent, Vector2 size) where T : Character
		{
			var go = Child(name, parent, typeof(BoxCollider2D));
			go.tag = tag;
			// The same Touches layer as cakes and bonuses.
			go.layer = LayerMask.NameToLayer("Touches");
			go.GetComponent<BoxCollider2D>().size = size;
			// Built before LifeBar, so the body takes child index 0.
			Clips(Person<PersonBase>("Body", go.transform.position, PersonType.George, go.transform), kid_clips);
			var kid = go.AddComponent<T>();
			var images = LifeBar(go.transform, out kid.lifeBar);
			kid.lifeBarBackground = images[0];
			kid.lifeBarFillArea = images[1];
			kid.lifeBarBorder = images[2];
			return kid;
		}

		/// <summary>
		/// Built for the path BerriesShooter/Cake, which FrontCharacterPrefab and the scene load
		/// through Resources.Load.
		/// </summary>
		[Prefab("BerriesShooter/Cake")]
		static GameObject CakePrefab()
		{
			var go = new GameObject("Cake", typeof(BoxCollider2D)) { tag = "Cake", layer = LayerMask.NameToLayer("Touches") };
			go.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			var cake = go.AddComponent<Cake>();
			// The cake's look is a skeleton named Berry; its life bar hangs under its own
			// LifeBarCanvas child.
			cake.cakeSkeletonAnimation = Skeleton("Berry", Vector3.zero, go.transform).GetComponent<Spine.Unity.SkeletonAnimation>();
			cake.lifeBarCanvas = Child("LifeBarCanvas", go.transform);
			var images = LifeBar(cake.lifeBarCanvas.transform, out cake.lifeBar);
			cake.lifeBarBackground = images[0];
			cake.lifeBarFillArea = images[1];
			cake.lifeBarBorder = images[2];
			return go;
		}

		[Prefab("BerriesShooter/MiddleCharacter")]
		static GameObject MiddleCharacterPrefab()
		{
			// Collider sizes by row: middle 3 by 7, front 2 by 3.5, back 1.5 by 2.
			var kid = Kid<MiddleCharacter>("MiddleCharacter", "MiddleCharacter", null, new Vector2(3f, 7f));
			kid.cakePosition = Child("CakePosition", kid.transform);
			// The berry appears 1 right and 2 up from the middle kid.
			kid.cakePosition.transform.localPosition = new Vector3(1f, 2f);
			kid.gameObject.SetActive(false);
			return kid.gameObject;
		}

		[Prefab("BerriesShooter/FrontCharacter")]
		static GameObject FrontCharacterPrefab()
		{
			var kid = Kid<FrontCharacter>("FrontCharacter", "FrontCharacter", null, new Vector2(2f, 3.5f));
			// The front kid's CakePosition is bound to no field; it sits 2.5 above the kid.
			Child("CakePosition", kid.transform).transform.localPosition = new Vector3(0f, 2.5f);
			// A copy of the Cake prefab under the kid, renamed from its clone name so the path
			// FrontCharacter/Cake finds it, and hidden until used.
			kid.bigCake = Object.Instantiate(Resources.Load<GameObject>("BerriesShooter/Cake"), kid.transform).GetComponent<Cake>();
			kid.bigCake.name = "Cake";
			kid.bigCake.gameObject.SetActive(false);
			kid.gameObject.SetActive(false);
			return kid.gameObject;
		}

		[Prefab("BerriesShooter/PlayerCake")]
		static GameObject PlayerCakePrefab()
		{
			var go = new GameObject("PlayerCake", typeof(SpriteRenderer), typeof(PlayerCake));
			// The player's berry starts hidden, with an inactive Splash sprite as its child.
			Child("Splash", go.transform, typeof(SpriteRenderer)).SetActive(false);
			go.SetActive(false);
			return go;
		}

		[Prefab("BerriesShooter/FloatingText")]
		static GameObject FloatingTextPrefab()
		{
			var go = UI("FloatingText", null, 0, 0, 300, 60, typeof(Text), typeof(FloatingText));
			// The floating text never takes UI pointer hits, so taps reach what lies under it.
			go.GetComponent<Text>().raycastTarget = false;
			go.SetActive(false);
			return go;
		}

		[Prefab("BerriesShooter/Bonus")]
		static GameObject BonusPrefab()
		{
			var go = new GameObject("Bonus", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D)) { tag = "Bonus", layer = LayerMask.NameToLayer("Touches") };
			// The Rigidbody2D is left dynamic; gravity scale 0.2 makes the bonus fall at a fifth
			// of normal.
			go.GetComponent<Rigidbody2D>().gravityScale = 0.2f;
			var skeleton = Skeleton("Bonus", Vector3.zero, go.transform);
			Clips(skeleton.transform, ("Jump", 1f));
			go.AddComponent<Bonuses>().animationController = skeleton.GetComponent<Spine.Unity.SkeletonAnimation>();
			return go;
		}

		[Prefab("BerriesShooter/BonusBox")]
		static GameObject BonusBoxPrefab()
		{
			// Tagged Bonus like the bonus itself, but left on the default layer, not Touches.
			var go = new GameObject("BonusBox", typeof(BoxCollider2D)) { tag = "Bonus" };
			Clips(Skeleton("Box", Vector3.zero, go.transform).transform, ("IdleBox", 1f), ("box", 1f), ("basket", 1f));
			var box = go.AddComponent<BonusContainer>();
			box.bonusPrefab = Resources.Load<GameObject>("BerriesShooter/Bonus");
			box.isBox = true;
			go.SetActive(false);
			return go;
		}

		[Scene("BerriesShooter")]
		static void BerriesShooter()
		{
			Camera2D();
			GameObject Load(string name) => Resources.Load<GameObject>("BerriesShooter/" + name);
			// Pool names pair with prefab names by position: MiddleCharacters gets
			// MiddleCharacter, and so on to FloatingText; each pool starts with 4.
			Asleep<PoolManager>("PoolManager", p => p.pools = new[] { "MiddleCharacters", "FrontCharacters", "Cakes", "PlayerCakes", "FloatingText" }
				.Zip(new[] { "MiddleCharacter", "FrontCharacter", "Cake", "PlayerCake", "FloatingText" }, (n, prefab) => new ObjectPooler { name = n, pooledObject = Load(prefab), poolAmount = 4 }).ToList());
			// The splash template is an inactive sprite in the scene; NewPool copies of it start
			// inactive too.
			var splash = new GameObject("CreamSplash", typeof(SpriteRenderer));
			splash.SetActive(false);
			// NewPool.PoolManager's Awake reads pools at once, so it is built asleep; the 3
			// splashes and 2 boxes exist as soon as this line returns.
			Asleep<NewPool.PoolManager>("NewPoolManager", p => p.pools = new List<NewPool.Pool> {
				new NewPool.Pool { name = "creamSplash", pooledObject = splash, poolAmount = 3 },
				new NewPool.Pool { name = "bonusBoxes", pooledObject = Load("BonusBox"), poolAmount = 2 } });

			// Mountains, spawn points and bonus spawns are children of Ground, so whatever moves
			// Ground moves them; sky, looper, borders and the middle and front spawns are roots.
			var ground = Child("Ground", null, typeof(ObjectsMover)).transform;
			var mountains = Child("Mountines", ground, typeof(SpriteRenderer), typeof(BoxCollider2D));
			mountains.tag = "Building";
			mountains.transform.position = new Vector3(0f, 1f, 5f);
			mountains.transform.localScale = new Vector3(20f, 2f, 1f);
			Child("Sky", null, typeof(SpriteRenderer)).transform.position = new Vector3(0f, 4f, 10f);
			// The looper sits at x -32 with a kinematic body; 2D trigger contacts need a
			// Rigidbody2D on one side, and the ground's triggers have none.
			Trigger("Looper", null, 1f, 20f, body: true).AddComponent<ObjectsLooper>().transform.position = new Vector3(-32f, 0f);
			// Spawn points every 4 units from -6 to 126, 34 in all, each with an inactive back-row
			// kid built in place rather than pooled.
			for (float x = -6f; x < 130f; x += 4f) {
				var spawn = Trigger("Spawn", ground, 0.5f, 0.5f);
				spawn.AddComponent<Spawn>();
				spawn.transform.position = new Vector3(x, 0.5f, 2f);
				var back = Kid<BackCharacter>("BackCharacter", "BackCharacter", spawn.transform, new Vector2(1.5f, 2f));
				back.cakePosition = Child("CakePosition", back.transform);
				back.cakePosition.transform.localPosition = new Vector3(0.5f, 1f);
				back.gameObject.SetActive(false);
			}
			foreach (var x in new[] { 12f, 45f, 80f, 115f })
				Trigger("BonusSpawn", ground, 0.5f, 0.5f).AddComponent<BonusSpawn>().transform.position = new Vector3(x, 2.5f);

			var controller = Controller<GameManager>(Scenes.BerriesShooter);
			// Both borders are tagged with their own names and carry kinematic bodies like the
			// looper.
			controller.leftBorder = Trigger("LeftBorder", null, 5f, 20f, "LeftBorder", true);
			controller.rightBorder = Trigger("RightBorder", null, 5f, 20f, "RightBorder", true);
			controller.gameGround = ground.gameObject;
			controller.cakePrefab = Load("Cake");
			controller.bonusContainer = Load("BonusBox");
			var hippo = Person<PersonBase>("Hippo", new Vector3(-7f, -3.5f, -5f), PersonType.Hippo);
			// The narrator is the talker on the hippo that Person builds at (-7, -3.5, -5).
			controller.narator = hippo.GetComponent<PersonSpineTalker>();
			controller.middleBottom = Point("MiddleBottom", 0f, -1.5f);
			// Middle-row kids enter 10 units either side of centre; front-row spawns are 4 lower.
			controller.leftMidSpawn = Point("LeftMidSpawn", -10f, 0f);
			controller.rightMidSpawn = Point("RightMidSpawn", 10f, 0f);
			controller.leftFrontSpawn = Point("LeftFrontSpawn", -10f, -4f);
			controller.rightFrontSpawn = Point("RightFrontSpawn", 10f, -4f);
			controller.levelDuration = 90;

			var score = new GameObject("ScoreController").AddComponent<ScoreController>();
			// The combo window is 3, and the x2 to x5 hit bonuses are 10, 20, 30 and 50.
			score.comboKillTime = 3;
			(score.x2HitBonus, score.x3HitBonus, score.x4HitBonus, score.x5HitBonus) = (10, 20, 30, 50);
			// PlayerBehaviour and TouchManager get no fields bound and no variable.
			new GameObject("Player", typeof(PlayerBehaviour), typeof(TouchManager));

			var canvas = SceneCanvas();
			var ui = canvas.gameObject.AddComponent<UIManager>();
			ui.gamePanel = Cover("GamePanel", canvas);
			// A square Image that ignores UI raycasts, so inside the reload button only the
			// button's own image takes taps.
			Image Picture(string name, Transform parent, float x, float y, float size = 60f)
			{
				var image = UI(name, parent, x, y, size, size, typeof(Image)).GetComponent<Image>();
				image.raycastTarget = false;
				return image;
			}
			ui.timerText = Label("Timer", ui.gamePanel.transform, 0, 320, "");
			ui.scoreText = Label("Score", ui.gamePanel.transform, -500, 320, "");
			ui.ammoPanel = UI("Ammo", ui.gamePanel.transform, -300, -320, 600, 60);
			for (int i = 0; i < 10; i++)
				Picture(i == 0 ? "Frame" : "Berry" + i, ui.ammoPanel.transform, i * 50 - 250, 0, 40);
			ui.altAmmoPanel = UI("AltAmmo", ui.gamePanel.transform, 540, -280, 160, 160);
			var reload = UI("ReloadButton", ui.altAmmoPanel.transform, 0, 0, 160, 160, typeof(Image), typeof(Button));
			ui.reloadCakesButtonBoundsImage = reload.GetComponent<Image>();
			// Tapping the reload image calls UIManager.AltReloadButton.
			reload.GetComponent<Button>().onClick.AddListener(ui.AltReloadButton);
			Picture("Highlight", reload.transform, 0, 0, 160).gameObject.AddComponent<ReloadButtonHighlight>();
			ui.reloadCakesButtonNormalCakeImage = Picture("Berries", reload.transform, 0, 0, 120);
			ui.CurrentCakesNumberText = Label("Count", reload.transform, 0, -60, "");
			ui.bonusPanel = UI("Bonus", ui.gamePanel.transform, 540, 200, 120, 120);
			ui.backBonusImage = Picture("Back", ui.bonusPanel.transform, 0, 0, 120);
			ui.frontBonusImage = Picture("Front", ui.bonusPanel.transform, 0, 0, 120);
			// The bonus panel starts hidden.
			ui.bonusPanel.SetActive(false);
			var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			// One 64 by 64 sprite from a new texture fills all eight bonus sprite slots.
			ui.bonusSprites = Enumerable.Repeat(sprite, 8).ToList();
			// The finger is a world-space sprite at (6, -3), not on the canvas, and starts hidden.
			ui.fingerSpriteRend = Child("Finger", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			ui.fingerSpriteRend.transform.position = new Vector3(6f, -3f);
			ui.fingerSpriteRend.gameObject.SetActive(false);
		}
	}
}
