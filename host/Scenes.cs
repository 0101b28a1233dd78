// The two scenes as the editor would hold them: objects, components, children in order, and the
// references the inspector would set. Engine scenes are not written; these are their plain form.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Host registers these two builders in Engine.sBuilders, and LoadScene runs them with sBuilding
/// set, so AddComponent wakes no script here; Awake and OnEnable run after the build, when
/// LoadScene activates each root in the order it was made.
/// </summary>
public static class Scenes
{
	public static void Gameui()
	{
		GameObject canvas = Make("Canvas");
		GameUi ui = canvas.AddComponent<GameUi>();
		GameObject shop = Make("Shop", canvas);
		CarShop carShop = shop.AddComponent<CarShop>();
		Make("Title", shop);
		GameObject scroll = Make("Scroll", shop);
		scroll.AddComponent<ScrollSnapRect>();
		// Cars is Scroll's only child, so it is the child 0 that ScrollSnapRect moves; its pages
		// sit 1280 apart, so PageWidth reads Page1.x - Page0.x = 1280 and page 2 shows when Cars
		// is at x = -2560.
		GameObject cars = Make("Cars", scroll);
		for (int i = 0; i < 4; i++)
		{
			GameObject page = Make("Page" + i, cars, i * 1280);
			foreach (string part in new[] { "Name", "Picture", "Stats", "Frame", "Lock" }) Make(part, page);
		}
		Make("Coin", shop);
		GameObject play = Click("PlayBuy", shop, () => carShop.OnClick("PlayBuy"));
		play.AddComponent<Image>();
		Make("Info", shop);
		Label("Text", Make("Price", shop));
		GameObject upgrades = Make("Upgrades", shop);
		string[] upgradeNames = { "Engine", "Grip", "Suspension", "Awr" };
		for (int i = 0; i < upgradeNames.Length; i++)
		{
			// A for loop has one shared variable, so a lambda capturing i would read 4 after the
			// loop; copying it into no gives upgrade k the index k.
			int no = i;
			GameObject upgrade = Click(upgradeNames[i], upgrades, () => carShop.OnClickUpgrade(no));
			Make("Icon", upgrade);
			Make("Name", upgrade);
			Label("Text", Make("Price", upgrade));
		}
		Inspect(carShop, "mCar", cars, "mBtn_Play", play.GetComponent<Button>(),
			"mBuyImg", new Sprite { name = "Buy" }, "mPlayImg", new Sprite { name = "Play" },
			"mClickClip", Clip("click"), "mBuyClip", Clip("buy"), "mPlayClip", Clip("play"));

		GameObject gameOver = Make("GameOver", canvas);
		// GameObject.Find skips hidden objects, so Home, Video and NoVideo cannot be clicked from
		// the host until GameUi.Update turns their panel on from Scr or isVideoShow.
		gameOver.SetActive(false);
		Text distance = Label("Distance", gameOver), coins = Label("RunCoins", gameOver);
		Click("Home", gameOver, () => ui.OnClick("Home"));
		GameObject offer = Make("VideoOffer", canvas);
		offer.SetActive(false);
		Click("Video", offer, () => ui.OnClick("Video"));
		Click("NoVideo", offer, () => ui.OnClick("NoVideo"));
		Click("Sound", canvas, () => ui.OnClick("Sound"));
		Inspect(ui, "mTotalCoinTxt", Label("TotalCoins", canvas), "mDisTxt", distance, "mCoinTxt", coins,
			"mGameOver", gameOver, "mVideoOffer", offer, "mShop", carShop);

		GameObject fade = Make("Fade");
		fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		fade.AddComponent<FadeIn>();
		fade.AddComponent<DontDestroy>();
	}

	public static void GamePlay()
	{
		GameObject hud = Make("HUD", Make("Canvas"));
		foreach (string pedal in new[] { "Fwd", "Rev" })
		{
			GameObject button = Make(pedal, hud);
			button.AddComponent<Button>();
			button.AddComponent<EventTrigger>();
		}
		Label("Text", Make("Coins", hud));
		GameObject speedometer = Make("Speedometer", hud);
		Make("Needle", speedometer).AddComponent<Image>();
		Label("Distance", speedometer);
		Make("Needle", Make("FuelGauge", hud)).AddComponent<Image>();
		Make("Needle", Make("Rpm", hud)).AddComponent<Image>();
		Make("LowFuel", hud).AddComponent<Animation>();
		Label("Text", Make("ToBest", hud));
		Make("NewBest", hud).AddComponent<Animation>();
		Label("Text", Make("FuelDistance", hud));

		GameObject playerRoot = Make("PlayerRoot");
		Inspect(playerRoot.AddComponent<SetLevel>(), "mThemeClip", Clip("theme"), "mCarBgClip", Clip("engine"),
			"mLowClip", Clip("low fuel"), "mManClip", Clip("driver"));
		PhysicsMaterial2D tyre = new PhysicsMaterial2D { name = "Tyre" };
		for (int i = 0; i < 4; i++)
		{
			// Every car starts inactive under PlayerRoot; SetLevel.Awake activates the one at
			// index CarShop.CarSel, and only then do that car's scripts wake, since the engine
			// skips scripts of inactive objects.
			GameObject car = Make("Car" + i, playerRoot, 0, 1);
			car.SetActive(false);
			car.AddComponent<Rigidbody2D>().gravityScale = 0;
			car.AddComponent<WheelJoint2D>();
			car.AddComponent<WheelJoint2D>();
			CarLogic logic = car.AddComponent<CarLogic>();
			// The wheel is the car's first child with a circle, and its radius (0.5 by default)
			// sets the rolling speed in Engine.Physics: a motorSpeed of -360 gives -(-360) * PI /
			// 180 * 0.5, about 3.14 units a second.
			Make("Wheel", car, 0, -0.5f).AddComponent<CircleCollider2D>().sharedMaterial = tyre;
			logic.centerOfMass = Make("CenterOfMass", car).transform;
			logic.mJoint = Make("Joint", car).transform;
		}

		GameObject camera = Make("Main Camera", null, 0, 1);
		camera.AddComponent<Camera>();
		CameraController follow = camera.AddComponent<CameraController>();
		follow.mPlayerRoot = playerRoot;
		follow.offsetSmoothing = 5;
		Inspect(follow, "oFfset", new Vector2(3, 1));

		GameObject bg = Make("Bg");
		Inspect(bg.AddComponent<BgScroll>(), "PlayerRoot", playerRoot);
		for (int i = 0; i < 3; i++) Make("Panel" + i, bg);

		GameObject prefabs = Make("Prefabs");
		prefabs.SetActive(false);
		// The coin template sits under the inactive Prefabs, so its scripts never wake; a copy
		// made by Instantiate has no parent and keeps the template's own active flag, which is on,
		// so the copy wakes.
		Inspect(Make("CoinGen").AddComponent<CoinGen>(), "mPlayerRoot", playerRoot, "mCoin", Pickup("Coin", prefabs, 0, 0));
		GameObject road = Make("Road", null, 0, -0.5f);
		road.tag = "Road";
		// The road's top is at y = 0, where the wheel's bottom rests; neither is a trigger, so
		// Engine.Physics raises no contact between them.
		road.AddComponent<BoxCollider2D>().size = new Vector2(100000, 1);
		Pickup("Fuel", null, 60, 0.25f);
	}

	/// <summary>A coin or a fuel can: a root with its animation, and a tagged child that is picked up.</summary>
	static GameObject Pickup(string tag, GameObject parent, float x, float y)
	{
		GameObject pickup = Make(tag, parent);
		pickup.AddComponent<Animation>();
		GameObject body = Make(tag, pickup, x, y);
		body.tag = tag;
		Inspect(body.AddComponent<CoinColli>(), "mAudioClip1", Clip("fuel"), "mAudioClip2", Clip("coin"), "mAudioClip3", Clip("coin 2"));
		CircleCollider2D collider = body.AddComponent<CircleCollider2D>();
		// Engine.Physics reports a pair only when one side is a trigger and their boxes overlap; a
		// radius of 0.3 gives a half size of 0.3 each way.
		collider.isTrigger = true;
		collider.radius = 0.3f;
		body.AddComponent<Rigidbody2D>();
		return pickup;
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject made = new GameObject(name);
		// The object is parented before it is placed, so x and y end up relative to the parent; a
		// null parent leaves a root.
		made.transform.SetParent(parent?.transform);
		made.transform.localPosition = new Vector3(x, y, 0);
		return made;
	}

	static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

	static GameObject Click(string name, GameObject parent, UnityAction onClick)
	{
		GameObject button = Make(name, parent);
		button.AddComponent<Button>().onClick.AddListener(onClick);
		return button;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>Sets a script's serialized fields as the inspector would: each name, then its value.</summary>
	static void Inspect(Component script, params object[] fields)
	{
		// Names and values alternate. The flags find private fields declared on the script's own
		// type. An unknown name makes GetField return null, so SetValue throws, and an odd count
		// runs past the array's end.
		for (int i = 0; i < fields.Length; i += 2)
			script.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.SetValue(script, fields[i + 1]);
	}
}
