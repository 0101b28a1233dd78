/*
 * Each test plays the game through Play, which resets every game and engine static to its starting
 * value, clears the saved PlayerPrefs unless told to keep them, captures console output and starts
 * the host. Commands such as "frames", "drag", "click", "press" and "release" drive it, and Show
 * returns only the text printed by one "show" command. Assertions then read the game's statics,
 * PlayerPrefs and that text. Because all state is static, each test must begin with Play.Start or
 * Play.StartRun, and the commands run in the order given.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
	[Fact]
	public void Browsing_selects_the_nearest_page_and_shows_its_price_lock_and_upgrades()
	{
		Play.Start();
		Play.Do("frames 1");
		string owned = Play.Show();
		Assert.Contains("Canvas/Shop/PlayBuy [Play]", owned);
		Assert.DoesNotContain("Canvas/Shop/Price", owned);
		Assert.Contains("Upgrades/Awr/Price/Text \"700\"", owned);

		// Pages lie 1280 apart, so a drag to -1900 snaps to the page at -1280 (620 away) rather
		// than -2560 (660 away) within 40 frames.
		Play.Do("drag Cars -1900", "frames 40");
		string locked = Play.Show();
		Assert.Equal(-1280, GameObject.Find("Cars").transform.localPosition.x, 0);
		Assert.Contains("Canvas/Shop/Price/Text \"7500\"", locked);
		Assert.Contains("Canvas/Shop/PlayBuy [Buy]", locked);
		Assert.Contains("Page1/Lock", locked);
		Assert.DoesNotContain("Upgrades", locked);
	}

	[Fact]
	public void Buying_a_car_pays_its_price_owns_and_selects_it_and_saves_both()
	{
		Play.Start();
		CarLogic.mTotalCoin = 20000;
		// Three pages left is car 2; 20000 - 8000 = 12000 is its price, and CarPrize set to 0 is
		// what marks it owned.
		Play.Do("frames 1", "drag Cars -2560", "frames 1", "click PlayBuy");
		Assert.Equal(8000, CarLogic.mTotalCoin);
		Assert.Equal(0, CarShop.CarPrize[2]);
		Assert.Equal(2, CarShop.CarSel);
		Assert.Equal(8000, PlayerPrefs.GetInt("TotalCoin", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("CarPrize2", -1));
	}

	[Fact]
	public void Upgrading_an_owned_car_pays_and_raises_the_stat_count_and_price_all_saved()
	{
		Play.Start();
		CarLogic.mTotalCoin = 5000;
		Play.Do("frames 1", "click Engine", "click Grip", "click Suspension", "click Awr", "frames 1");
		// Each first upgrade costs 1000, 1250, 1500 and 700, so 5000 - 4450 leaves 550.
		Assert.Equal(5000 - 1000 - 1250 - 1500 - 700, CarLogic.mTotalCoin);
		// Engine 15000 rises to 15650 after one purchase.
		Assert.Equal(new[] { 15650, 1.1f, 0.03f, -0.19f }, new[] { CarShop.ENGINE[0], CarShop.GRIP[0], CarShop.SUS[0], CarShop.AWR[0] }, (a, b) => System.Math.Abs(a - b) < 1e-4);
		// The second index is the stat: 0 Engine, 1 Grip, 2 Suspension, 3 Awr, as the other tests
		// use it.
		Assert.Equal(1, CarShop.UpdateCnt[0, 2]);
		// The engine's price rises from 1000 to 1101 after one purchase.
		Assert.Contains("Upgrades/Engine/Price/Text \"1101\"", Play.Show());
		Assert.Equal(1101, PlayerPrefs.GetInt("0UpGradePrize0", 0));
		Assert.Equal(-0.19f, PlayerPrefs.GetFloat("AWR0", 0), 4);
	}

	[Fact]
	public void Playing_an_owned_car_loads_the_play_scene_2_s_later_with_it_alone_and_its_sounds()
	{
		Play.Start();
		CarShop.CarPrize[1] = 0;
		// The click schedules the scene load, and it must not happen before the 100th frame after
		// it.
		Play.Do("frames 1", "drag Cars -1280", "frames 1", "click PlayBuy", "frames 99");
		Assert.Equal("Gameui", Engine.sScene);
		Play.Do("frames 1");
		Assert.Equal("GamePlay", Engine.sScene);
		Assert.Equal(GameUi.GameScr.GamePlay, GameUi.Scr);
		string shown = Play.Show();
		Assert.Contains("PlayerRoot/Car1 at", shown);
		Assert.DoesNotContain("Car0", shown);
		Assert.DoesNotContain("Car2", shown);
		// The clips must start in exactly this order: theme, then engine.
		Assert.Contains("sound playing: theme\nsound playing: engine\nsounds started: play, theme, engine", shown);
	}

	[Fact]
	public void The_pedals_drive_the_car_with_its_own_stats_and_released_it_coasts_down()
	{
		Play.Start();
		CarShop.CarPrize[3] = 0;
		// Page three is car 3. The 100 frames reach the play scene, and 200 frames with the pedal
		// down reach top speed.
		Play.Do("frames 1", "drag Cars -3840", "frames 1", "click PlayBuy", "frames 100", "press Fwd", "frames 200");
		GameObject car = GameObject.Find("Car3");
		JointMotor2D motor = car.GetComponent<WheelJoint2D>().motor;
		Rigidbody2D body = car.GetComponent<Rigidbody2D>();
		// The wheel motor turns backwards at the car's maximum speed, with its torque, suspension
		// damping, tyre friction and centre of mass all taken from that car's slot in the shop
		// arrays.
		Assert.Equal(-CarShop.mMaxSpd[3], motor.motorSpeed);
		Assert.Equal(CarShop.ENGINE[3], motor.maxMotorTorque);
		Assert.Equal(CarShop.SUS[3], car.GetComponent<WheelJoint2D>().suspension.dampingRatio);
		Assert.Equal(CarShop.GRIP[3], car.transform.GetChild(0).GetComponent<CircleCollider2D>().sharedMaterial.friction);
		Assert.Equal(CarShop.AWR[3], body.centerOfMass.y);
		// 2500 degrees per second in radians times 0.5 is about 21.817 units per second.
		Assert.Equal(2500 * Mathf.PI / 180 * 0.5f, body.velocity.x, 3);
		string hud = Play.Show();
		Assert.Contains($"Speedometer/Distance \"{CarLogic.mCurDis:f0}\"", hud);
		Assert.Contains("Speedometer/Needle turned -120", hud);
		Assert.Contains("Rpm/Needle turned", hud);

		float top = body.velocity.x, far = CarLogic.mCurDis;
		Play.Do("release Fwd", "frames 100");
		// After release the car keeps moving but is slower by more than 1, and it is fully stopped
		// 300 frames later.
		Assert.InRange(body.velocity.x, 1, top - 1);
		Assert.True(CarLogic.mCurDis > far);
		Play.Do("frames 300");
		Assert.Equal(0, body.velocity.x);
	}

	[Fact]
	public void Fuel_drains_warns_when_low_and_the_can_ahead_refills_it_up_to_the_maximum()
	{
		Play.StartRun();
		Play.Do("frames 100");
		// 100 idle frames burn 0.7 of the 10 starting fuel, so 9.3 remains.
		Assert.Equal(10 - 0.7f, CarLogic.mFuel, 3);
		string hud = Play.Show();
		Assert.Contains("FuelDistance/Text \"60 M\"", hud);
		Assert.Contains("FuelGauge/Needle turned", hud);

		Play.Do("press Fwd", "frames 330");
		// By now the can has been passed and fuel refilled, staying between 9 and the maximum of
		// 10.
		Assert.InRange(CarLogic.mFuel, 9, 10);
		hud = Play.Show();
		Assert.DoesNotContain("FuelDistance", hud);
		Assert.Matches("sounds started: .*fuel", hud);

		// 1.9 is low enough to trigger both the warning animation and its clip on the next frame.
		CarLogic.mFuel = 1.9f;
		Play.Do("frames 1");
		hud = Play.Show();
		Assert.Contains("Canvas/HUD/LowFuel animating", hud);
		Assert.Contains("sound playing: low fuel", hud);
	}

	[Fact]
	public void Coins_fall_30_ahead_onto_the_road_count_when_driven_through_and_go_4_s_later()
	{
		Play.StartRun();
		Play.Do("frames 1");
		Transform coins = GameObject.Find("CoinGen").transform;
		int count = coins.childCount;
		// The coin group spawns 2 to 4 coins, and the first sits at x 30, y 15.
		Assert.InRange(count, 2, 4);
		Transform first = coins.GetChild(0).GetChild(0);
		Assert.Equal(new Vector2(30, 15), (Vector2)first.position);
		Play.Do("frames 200");
		Assert.InRange(first.position.y, -0.3f, 0.3f);
		// Once the coin lands near y 0 its Rigidbody2D is removed, so it stays put.
		Assert.Null(first.GetComponent<Rigidbody2D>());

		Play.Do("press Fwd", "frames 250");
		// Driving 250 frames passes every spawned coin, and each counts once.
		Assert.Equal(count, CarLogic.mCoinCollect);
		Assert.Contains($"Coins/Text \"{count}\"", Play.Show());
		Play.Do("frames 200");
		// Still counting from the pickup, 200 more frames remove the coin object from the engine's
		// list.
		Assert.DoesNotContain(first.gameObject, Engine.sObjects);
	}

	[Fact]
	public void The_to_best_panel_shows_the_metres_left_and_once_passed_the_new_best_panel_animates()
	{
		Play.StartRun();
		// Setting the first world best to 20 makes the panel show the full 20 metres from the
		// start.
		CarLogic.mWorldBest[0] = 20;
		Play.Do("frames 1");
		string hud = Play.Show();
		Assert.Contains("ToBest/Text \"20 M\"", hud);
		Assert.DoesNotContain("NewBest", hud);
		Play.Do("press Fwd", "frames 200");
		hud = Play.Show();
		Assert.DoesNotContain("ToBest", hud);
		Assert.Contains("Canvas/HUD/NewBest animating", hud);
	}

	[Fact]
	public void A_whole_run_ends_at_empty_fuel_and_the_menu_shows_its_distance_and_coins_with_the_total_and_bests_saved()
	{
		Play.Start();
		CarLogic.mTotalCoin = 100;
		Play.Do("frames 1", "click PlayBuy", "frames 100", "press Fwd", "frames 100");
		Assert.Contains("PlayerRoot/Car0 at", Play.Show());
		float early = CarLogic.mCurDis;
		Play.Do("frames 100");
		Assert.True(CarLogic.mCurDis > early + 20);
		// The run lasts until mCrash turns nonzero, checked each frame for at most 3000 frames.
		for (int i = 0; i < 3000 && CarLogic.mCrash == 0; i++) Play.Do("frames 1");
		Play.Do("frames 1");
		Assert.Equal(0, GameObject.Find("Car0").GetComponent<Rigidbody2D>().velocity.x);
		Assert.Contains("driver", Play.Show());
		// The menu must come back no sooner than the 250th frame after the crash frame.
		Play.Do("frames 249");
		Assert.Equal("GamePlay", Engine.sScene);

		// Coins and metres are read before that frame because the menu's shown values and the
		// saves are compared with them.
		int coins = CarLogic.mCoinCollect, metres = (int)CarLogic.mCurDis;
		Play.Do("frames 1");
		Assert.Equal("Gameui", Engine.sScene);
		Assert.Contains("ad: interstitial shown", Play.Output.ToString());
		Play.Do("frames 1");
		string menu = Play.Show();
		Assert.Contains($"Canvas/GameOver/Distance \"{CarLogic.mCurDis:f0} M\"", menu);
		Assert.Contains($"Canvas/GameOver/RunCoins \"{coins}\"", menu);
		Assert.Contains($"Canvas/TotalCoins \"{100 + coins}\"", menu);
		Assert.Equal(100 + coins, PlayerPrefs.GetInt("TotalCoin", 0));
		// The metres are truncated to an int, and both the world best and car 0's best are saved
		// under these keys.
		Assert.Equal(metres, PlayerPrefs.GetInt("WorldBest0", 0));
		Assert.Equal(metres, PlayerPrefs.GetInt("0CarBest0", 0));
		Play.Do("click Home", "frames 1");
		Assert.DoesNotContain("GameOver", Play.Show());
	}

	[Fact]
	public void The_background_panels_scroll_left_at_a_thousandth_of_the_car_speed()
	{
		Play.StartRun();
		Play.Do("press Fwd", "frames 200");
		Transform panel = GameObject.Find("Bg").transform.GetChild(1);
		float before = panel.localPosition.x;
		Play.Do("frames 1");
		// Over one frame the second panel moves left by exactly velocity.x × 0.001.
		Assert.Equal(GameObject.Find("Car0").GetComponent<Rigidbody2D>().velocity.x * 0.001f, before - panel.localPosition.x, 4);
	}

	[Fact]
	public void A_background_panel_past_the_left_edge_wraps_behind_the_one_before_it()
	{
		Play.StartRun();
		Transform bg = GameObject.Find("Bg").transform;
		Play.Do("frames 1");
		// At x -11 the panel is past the left edge. Panel 0 then lands at 25.6 + 12.8 = 38.4, and
		// panel 1 at 51.2, one 12.8 width behind panel 0's new place.
		bg.GetChild(0).localPosition = new Vector3(-11, 0, 0);
		Play.Do("frames 1");
		Assert.Equal(25.6f + 12.8f, bg.GetChild(0).localPosition.x, 3);
		bg.GetChild(1).localPosition = new Vector3(-11, 0, 0);
		Play.Do("frames 1");
		Assert.Equal(25.6f + 12.8f * 2, bg.GetChild(1).localPosition.x, 3);
	}

	[Fact]
	public void The_camera_sets_60_fps_and_1280x720_then_follows_the_car_and_eases_its_zoom_to_6()
	{
		Play.StartRun();
		Play.Do("show");
		// Before any frame has run the zoom is 3.6, and the frame settings are applied on the
		// first frame.
		Assert.Equal(3.6f, Camera.main.orthographicSize, 4);
		Play.Do("frames 1");
		Assert.Equal((60, 0, 1280, 720), (Application.targetFrameRate, QualitySettings.vSyncCount, Screen.width, Screen.height));
		Play.Do("press Fwd", "frames 300");
		Assert.Equal(6, Camera.main.orthographicSize, 3);
		// The camera follows the car and stays from 0 to 3 units ahead of it.
		Assert.InRange(Camera.main.transform.position.x - GameObject.Find("Car0").transform.position.x, 0, 3);
	}

	[Fact]
	public void The_zoom_stays_within_4_and_6_5()
	{
		Play.StartRun();
		Play.Do("frames 1");
		Transform car = GameObject.Find("Car0").transform;
		// A car high above the road at y 10 pulls the zoom down to its floor of 4, and one at y
		// 0.2 pushes it to its ceiling of 6.5.
		car.position = new Vector3(0, 10, 0);
		Play.Do("frames 300");
		Assert.Equal(4, Camera.main.orthographicSize, 3);
		car.position = new Vector3(0, 0.2f, 0);
		Play.Do("frames 300");
		Assert.Equal(6.5f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void The_rewarded_video_of_the_offer_gives_2000_coins_closes_the_offer_and_loads_the_next()
	{
		Play.Start();
		Play.Do("frames 1");
		Assert.Contains("ad: banner shown", Play.Output.ToString());
		// Setting isVideoShow opens the offer directly. Starting from no saved coins, the reward
		// alone gives 2000.
		GameUi.isVideoShow = true;
		Play.Do("frames 1", "click Video", "frames 1");
		Assert.Equal(2000, CarLogic.mTotalCoin);
		Assert.False(GameUi.isVideoShow);
		Assert.DoesNotContain("VideoOffer", Play.Show());
		// Once the reward is paid the next video must already be loaded.
		Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
	}

	[Fact]
	public void Progress_saved_by_the_shop_and_a_run_comes_back_on_the_next_start()
	{
		Play.Start();
		CarLogic.mTotalCoin = 9000;
		// 9000 - 7500 for car 1 leaves 1500, and its first Grip upgrade at 1250 leaves 250.
		Play.Do("frames 1", "drag Cars -1280", "frames 1", "click PlayBuy", "frames 1", "click Grip");
		PlayerPrefs.SetInt("WorldBest0", 321);
		PlayerPrefs.SetInt("0CarBest1", 321);

		// keepSaves keeps PlayerPrefs, so everything asserted below comes from the saves, not from
		// statics, which are reset.
		Play.Start(keepSaves: true);
		Play.Do("frames 1");
		Assert.Equal(250, CarLogic.mTotalCoin);
		Assert.Equal(0, CarShop.CarPrize[1]);
		Assert.Equal(1.3f, CarShop.GRIP[1], 4);
		Assert.Equal(1, CarShop.UpdateCnt[1, 1]);
		Assert.Equal(1352, CarShop.UpGradePrize[1, 1]);
		Assert.Equal(321, CarLogic.mWorldBest[0]);
		// The key "0CarBest1" loads into CarBest[0, 1].
		Assert.Equal(321, CarShop.CarBest[0, 1]);
	}

	[Fact]
	public void With_sound_toggled_off_no_clip_plays_in_the_shop_or_the_run()
	{
		Play.Start();
		Play.Do("frames 1", "click Sound");
		Assert.False(GameUi.isSound);
		Play.Do("click PlayBuy", "frames 100", "press Fwd", "frames 400");
		// Collected coins prove the run really played, so the missing sound lines are not due to
		// an idle game.
		Assert.True(CarLogic.mCoinCollect > 0);
		Assert.DoesNotContain("sound", Play.Show());
	}

	[Fact]
	public void The_kept_fade_is_black_as_the_scene_changes_and_clears_after()
	{
		Play.Start();
		Play.Do("frames 1");
		GameObject fade = GameObject.Find("Fade");
		Play.Do("click PlayBuy", "frames 100");
		Assert.Equal("GamePlay", Engine.sScene);
		// The fade object survives the scene load and is black then. It clears after 62 frames.
		Assert.Same(fade, GameObject.Find("Fade"));
		Assert.Equal(1, fade.GetComponent<Image>().color.a);
		Play.Do("frames 62");
		Assert.Equal(0, fade.GetComponent<Image>().color.a);
	}

	[Fact]
	public void A_purchase_or_upgrade_short_of_coins_opens_the_video_offer_and_takes_nothing()
	{
		Play.Start();
		CarLogic.mTotalCoin = 600;
		// 600 is less than the 1000 engine upgrade, and then less than car 1's 7500 price.
		Play.Do("frames 1", "click Engine", "frames 1");
		Assert.True(GameUi.isVideoShow);
		Assert.Equal((600, 15000, 0), (CarLogic.mTotalCoin, CarShop.ENGINE[0], CarShop.UpdateCnt[0, 0]));
		Play.Do("click NoVideo", "frames 1");
		Assert.DoesNotContain("VideoOffer", Play.Show());

		Play.Do("drag Cars -1280", "frames 1", "click PlayBuy", "frames 1");
		Assert.Contains("Canvas/VideoOffer/Video", Play.Show());
		Assert.Equal((600, 7500), (CarLogic.mTotalCoin, CarShop.CarPrize[1]));
	}

	[Fact]
	public void An_upgrade_after_ten_purchases_shows_Full_and_takes_nothing()
	{
		Play.Start();
		CarLogic.mTotalCoin = 20000;
		Play.Do("frames 1");
		// Awr prices rise by 104 each purchase from 700, so ten cost 7000 + 104 × 45 = 11680. The
		// eleventh click takes nothing.
		for (int i = 0; i < 11; i++) Play.Do("click Awr");
		Play.Do("frames 1");
		Assert.Equal(10, CarShop.UpdateCnt[0, 3]);
		Assert.Equal(20000 - (7000 + 104 * 45), CarLogic.mTotalCoin);
		Assert.Equal(-1f, CarShop.AWR[0], 3);
		Assert.Contains("Upgrades/Awr/Price/Text \"Full\"", Play.Show());
	}

	[Fact]
	public void A_coin_touched_twice_counts_once()
	{
		Play.StartRun();
		Play.Do("press Fwd", "frames 250");
		int count = CarLogic.mCoinCollect;
		// Dragging the car back 25 and driving again passes the same coin spot a second time.
		Play.Do("drag Car0 -25", "frames 60");
		Assert.True(GameObject.Find("Car0").transform.position.x > 34);
		Assert.Equal(count, CarLogic.mCoinCollect);
	}
}
