using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Tests that boot the game as the host does and play it by the host's commands.
public abstract class HostTestBase : TestBase
{
	protected HostSession Host;
	// The stars of each mission's end, as MissionControl sends them (before the HUD's 0..5 clamp).
	protected readonly List<int> Stars = new List<int>();
	readonly Callback<Mission, int, bool> onEnd;

	protected HostTestBase()
	{
		onEnd = (mission, stars, newCar) => Stars.Add(stars);
		Notifications<Mission, int, bool>.AddListener("OnMissionEnd", onEnd);
	}

	// No script may fail along the way (the engine logs exceptions as errors).
	public override void Dispose()
	{
		Notifications<Mission, int, bool>.RemoveListener("OnMissionEnd", onEnd);
		string[] errors = Debug.Lines.Where(l => l.StartsWith("[error]")).ToArray();
		base.Dispose();
		Assert.Empty(errors);
	}

	// A start, or a restart when the settings folder is already there.
	protected void Boot() => Host = new HostSession(Path.Combine(Temp, "prefs")) { Echo = false };
	protected string Run(string command) => Host.Run(command);
	protected string Show() => Run("screen");
	protected void Place(Vector3 p) => Run(string.Format(CultureInfo.InvariantCulture, "place {0} {1}", p.x, p.z));

	// Played into the city, the welcome window closed.
	protected void City()
	{
		Boot();
		Run("click PlayButton");
		Run("wait 1");
		Run("key Space");
	}

	protected static MissionControl Control => GameObject.Find("MissionControl").GetComponent<MissionControl>();
	protected static ProfileService Profile => Game.GetService<ProfileService>();
	protected static T[] All<T>() where T : Component => (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	protected static int Drawn(string what) => GUI.Recorded.Count(l => l.Contains(what));

	// A Ready point that offers that type; offers are drawn again (the taxi taken out of range and back) until one does.
	protected MissionPoint Offered(MissionType type)
	{
		for (int i = 0; i < 60; i++)
		{
			MissionPoint point = All<MissionPoint>().FirstOrDefault(p => p.State == MissionPoint.MissionState.Ready && p.Type == type);
			if (point != null) return point;
			Vector3 at = Host.Taxi.transform.position;
			Run("place 5000 5000");
			Place(at);
		}
		throw new InvalidOperationException("no " + type + " mission offered");
	}

	// Stops at a point that offers the type and closes the mission window.
	protected Mission Begin(MissionType type)
	{
		Run("place " + Offered(type).name);
		Mission mission = Control.CurrentMission;
		Assert.Equal(type, mission.Type);
		Run("key Space");
		return mission;
	}

	// Stops at each stop in turn, arriving at the last one after `time` seconds of a trip given maxTime; the reward logged.
	protected int Finish(Mission mission, float time, float maxTime = 40)
	{
		mission.MaxTime = maxTime;
		string log = "";
		for (int i = 0; i < 8 && Control.CurrentMission == mission; i++)
		{
			if (mission.Route.Count == 1) mission.CurentTime = time;
			log = Run("place " + mission.Next.name);
		}
		Assert.Null(Control.CurrentMission);
		return int.Parse(Regex.Match(log, @"Reward: (-?\d+)").Groups[1].Value);
	}

	// The end-of-mission window: its message and how many of the five stars are full.
	protected void EndWindow(string message, int full)
	{
		Assert.Equal(1, Drawn("ventana_bonus"));
		Assert.Equal(1, Drawn(message));
		Assert.Equal(full, Drawn("estrella_cyan"));
		Assert.Equal(5 - full, Drawn("estrella_negra"));
	}
}

// Jobs 1 to 15, played through the host.
public class HostJobTests : HostTestBase
{
	static readonly string[] Menu = { "[PlayButton] \"Play\"", "[OptionsButton] \"Options\"", "[HelpButton] \"Help\"", "[CreditsButton] \"Credits\"", "[QuitButton] \"Quit\"" };

	[Fact]
	public void Job01_start_opens_the_main_menu_with_its_music()
	{
		Boot();
		string screen = Show();
		Assert.StartsWith("form GUIMainMenuForm(Clone)", screen);
		Assert.All(Menu, button => Assert.Contains(button, screen));
		// A 1920x1080 desktop gives 1281x721 (SimTaxi12's example).
		Assert.Equal((1281, 721), (Screen.width, Screen.height));
		AudioSource music = Game.Instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("menu taxi", music.clip.name);
		Assert.Equal(0.5f, music.volume);

		// Forms can go to the top and the bottom of the screen too, under the UI root.
		NGUIService ui = Game.GetService<NGUIService>();
		foreach (UIAnchor.Side side in new[] { UIAnchor.Side.Top, UIAnchor.Side.Bottom })
			Assert.NotNull(ui.FindParentInHierarchy(ui.CreateForm("GUIAskForm", side, NGUIService.FormDepth.Level5).transform, "Main UI Root (2D)"));
	}

	[Fact]
	public void Job02_options_set_language_volumes_and_quality_and_keep_them_after_a_restart()
	{
		Boot();
		Run("click OptionsButton");
		Run("select PopupQuality Low");
		Run("slider Music 0.3");
		// The effects volume reaches every other sound, one at the top of the scene too.
		AudioSource horn = new GameObject("Horn").AddComponent<AudioSource>();
		Run("slider Sound 0.8");
		Near(0.8f, horn.volume);
		Run("click FlagSpain");
		Assert.Contains("[Music] = 0.3 \"Música\"", Show());
		Near(0.3f, Game.Instance.GetComponent<AudioSource>().volume);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Host.Close();

		Boot();
		Run("click OptionsButton");
		string screen = Show();
		Assert.Contains("[Music] = 0.3 \"Música\"", screen);
		Assert.Contains("[Sound] = 0.8 \"Efectos de sonido\"", screen);
		Assert.Contains("[PopupQuality] = Low \"Calidad\"", screen);
		Assert.Equal(GameObject.Find("FlagSpain").transform.position, GameObject.Find("FlagSelected").transform.position);
		Near(0.3f, Game.Instance.GetComponent<AudioSource>().volume);

		// In the city, low quality shortens the view and turns depth of field off; from the pause menu the effects
		// volume goes to the car's sounds.
		Run("click BackButton");
		Run("click PlayButton");
		Run("wait 1");
		Assert.Equal(250f, Camera.main.farClipPlane);
		Assert.False(Camera.main.GetComponent<DepthOfField34>().enabled);
		Run("key Escape");
		Run("click OptionsButton");
		Run("slider Sound 0.4");
		Near(0.4f, Host.Taxi.GetComponent<SoundController>().fxVolume);
	}

	// The main menu as Forms() shows it.
	static readonly string MainMenuForm = "form GUIMainMenuForm(Clone)\n  " + string.Join("\n  ", Menu);

	// The open forms, without what the frame drew.
	string Forms() => string.Join("\n", Show().Split('\n').Where(l => !l.StartsWith("gui ")));

	[Fact]
	public void Job03_help_turns_its_two_pages_and_goes_back()
	{
		Boot();
		Run("click HelpButton");
		string page1 = Forms();
		Assert.StartsWith("form GUIHelpForm(Clone)\n  \"Help\"\n  \"Drive with the arrow keys.", page1);
		Assert.Contains("[Next] \"Next\"", page1);
		Assert.DoesNotContain("[Prev]", page1);
		Assert.DoesNotContain("GUIMainMenuForm", page1);

		Run("click Next");
		string page2 = Forms();
		Assert.Contains("\"Follow the minimap to the destination.", page2);
		Assert.DoesNotContain("Drive with", page2);
		Assert.Contains("[Prev] \"Previous\"", page2);
		Assert.DoesNotContain("[Next]", page2);

		Run("click Prev");
		Assert.Equal(page1, Forms());
		Run("click BackButton");
		Assert.Equal(MainMenuForm, Forms());
	}

	[Fact]
	public void Job04_credits_show_and_go_back()
	{
		Boot();
		Run("click CreditsButton");
		Assert.Equal("form GUICreditsForm(Clone)\n  \"Credits\"\n  \"A taxi game. Thanks for playing!\"\n  [BackButton] \"Back\"", Forms());
		Run("click BackButton");
		Assert.Equal(MainMenuForm, Forms());
	}

	[Fact]
	public void Job05_quit_in_the_menu_ends_the_game()
	{
		Boot();
		Assert.False(Host.Ended);
		Run("click QuitButton");
		Assert.True(Host.Ended);
		Assert.Contains("SimTaxi12::DeInitialize()", Debug.Lines);
	}

	[Fact]
	public void Job06_play_shows_the_load_screen_then_the_city_and_its_welcome()
	{
		Boot();
		Run("click PlayButton");
		Assert.Equal("form GUILoadForm(Clone)\n  \"Loading...\"\n  [ProgressBar] = 0.75", Forms());
		Run("wait 1");
		Assert.Equal("Manhattan", Application.loadedLevelName);
		string screen = Show();
		Assert.DoesNotContain("form ", screen);
		// The window centred on the 1281x721 screen, the text inset in it.
		Assert.Contains("gui DrawTexture (384.5, 200.5, 512, 320) ventana_vacia", screen);
		Assert.Contains("gui Label (444.5, 310.5, 382, 250) Welcome to the city! Pick up the customers", screen);
		Assert.DoesNotContain("velocimetro", screen);
		GameObject taxi = Host.Taxi;
		Assert.Equal("Taxi", taxi.name);
		Assert.True(taxi.rigidbody.isKinematic);
		Assert.All(taxi.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		AudioSource music = Game.Instance.GetComponent<AudioSource>();
		Assert.Equal("noiseManhattan", music.clip.name);
		Assert.True(music.isPlaying);

		// Any key closes the welcome: the taxi shows and drives, the HUD comes up.
		Run("key Space");
		Assert.Equal(0, Drawn("ventana_vacia"));
		Assert.Equal(1, Drawn("Label (40, 90, 150, 40) Level 1/4"));
		Assert.False(taxi.rigidbody.isKinematic);
		Assert.All(taxi.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Job07_pause_menu_continues_or_asks_before_going_to_the_main_menu()
	{
		// Escape at the welcome window pauses the game; Continue closes the window and hands over the taxi.
		Boot();
		Run("click PlayButton");
		Run("wait 1");
		Run("key Escape");
		string menu = Show();
		Assert.Contains("[ResumeButton] \"Continue\"", menu);
		Assert.Contains("[QuitButton] \"Main Menu\"", menu);
		Assert.DoesNotContain("velocimetro", menu);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Host.Taxi.rigidbody.isKinematic);

		Run("click ResumeButton");
		Assert.DoesNotContain("form ", Show());
		Assert.Equal(0, Drawn("ventana_vacia"));
		Assert.Equal(1, Drawn("velocimetro02"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Host.Taxi.rigidbody.isKinematic);
		Assert.All(Host.Taxi.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));

		Run("key Escape");
		Run("click QuitButton");
		string ask = Forms();
		Assert.StartsWith("form GUIAskForm(Clone)\n  \"Main menu\"\n  \"Leave the game and go back to the main menu?\"", ask);
		Assert.Contains("[YesButton] \"Yes\"", ask);
		Assert.Contains("[NoButton] \"No\"", ask);
		Assert.DoesNotContain("OKButton", ask);
		// Only a press answers: the release of a button leaves the question open.
		GUIAskForm askForm = All<GUIAskForm>().Single();
		askForm.Activity.GUILocalEvent("NoButton", askForm.noButton, EventType.MouseUp);
		Assert.Equal(ask, Forms());
		Assert.Equal(0f, Time.timeScale);
		Run("click NoButton");
		Assert.DoesNotContain("form ", Show());
		Assert.Equal(1f, Time.timeScale);

		Run("key Escape");
		Run("click QuitButton");
		Run("click YesButton");
		Run("wait 1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(MainMenuForm, Forms());
		Assert.Null(Host.Taxi);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Job08_missions_of_each_type_pay_give_stars_and_a_better_car_at_the_tier_price()
	{
		// The host's city: tier 0 factor 0.1, next tier at 5, no cheat.
		City();
		Run("place " + Offered(MissionType.GoTo).name);
		Assert.Equal(1, Drawn("New mission: take the customer to the destination."));
		Run("key Space");
		// In time (30 s of 40): 30 x 0.1 x 1.5 (no crash) = 4.5; reference 3 + (4 - 3) x 0.75 = 3.75; stars 4.5 x 5 / 3.75.
		Assert.Equal(4, Finish(Control.CurrentMission, 30));
		Assert.Equal(6, Stars.Last());
		EndWindow("Perfect ride! Best taxi in town.", 5);
		Assert.Equal(4, Profile.Money);
		Run("key Space");

		Run("place " + Offered(MissionType.GoToTime).name);
		Assert.Equal(1, Drawn("New mission: get there before the time runs out."));
		Mission timed = Control.CurrentMission;
		Run("key Space");
		// 11 s early: 10 x 0.1 + 11 x 0.4 = 5.4. Money 9 passes the price of 5: a tier-1 car, money from 0.
		timed.TimeToArrive = 21;
		Assert.Equal(5, Finish(timed, 10));
		Assert.Equal("Taxi Tier1", Host.Taxi.name);
		Assert.Equal((1, 0), (Profile.Tier, Profile.Money));
		Assert.Equal(1, Drawn("ventana_tier1"));
		Assert.Equal(1, Drawn("Congratulations! You reached a new tier and get a new car."));
		Run("key Space");
		Assert.Equal(1, Drawn("Level 2/4"));

		Run("place " + Offered(MissionType.Route).name);
		Assert.Equal(1, Drawn("New mission: follow the route through every stop."));
		Mission route = Control.CurrentMission;
		Assert.Equal(2, route.Route.Count);
		Run("key Space");
		// Tier 1 factor 0.15: 30 x 0.15 x 1.75 = 7.875; reference 4.5 + 1.5 x 0.75 = 5.625.
		Assert.Equal(7, Finish(route, 30));
		Assert.Equal(7, Stars.Last());
		Assert.Equal((1, 7), (Profile.Tier, Profile.Money));
	}

	[Fact]
	public void Job09_hud_draws_speed_tier_progress_and_the_mission_clock()
	{
		City();
		Run("axis Vertical 1");
		Run("wait 1");
		Run("axis Vertical 0");
		// Tier 0: the 140 km/h dial, the needle from 45 degrees over 270.
		float kmh = Host.Taxi.rigidbody.velocity.magnitude * 3.6f;
		Assert.InRange(kmh, 15f, 25f);
		Assert.Equal(1, Drawn("DrawTexture (20, 445, 256, 256) velocimetro02"));
		Near(kmh / 140 * 270 + 45, Needle(), 0.05f);
		Assert.Equal(1, Drawn("Label (266, 651, 130, 30) " + kmh.ToString("000") + " km/h"));

		// The bar fills with the money toward the next tier's price (3 of 5 on a 200 px bar).
		Profile.Money = 3;
		Host.Frames(1);
		Assert.Equal(1, Drawn("DrawTexture (32, 45, 120, 16) barras_nivel_verde"));
		Assert.Equal(1, Drawn("Level 1/4"));

		// Tier 2: the 220 km/h dial from 20 degrees over 320; the bar against the tier-3 price of 20.
		Profile.Tier = 2;
		Host.Frames(1);
		kmh = Host.Taxi.rigidbody.velocity.magnitude * 3.6f;
		Assert.Equal(1, Drawn("velocimetro03"));
		Near(kmh / 220 * 320 + 20, Needle(), 0.05f);
		Assert.Equal(1, Drawn("DrawTexture (32, 45, 30, 16) barras_nivel_verde"));
		Assert.Equal(1, Drawn("Level 3/4"));

		// A timed mission shows its red customer and the time left, 00:00 once it has run out.
		Mission timed = Begin(MissionType.GoToTime);
		timed.TimeToArrive = 75;
		timed.CurentTime = 9.5f;
		Host.Frames(1);
		Assert.Equal(1, Drawn("DrawTexture (296, 20, 64, 64) cliente_rojo"));
		Assert.Equal(1, Drawn("DrawTexture (1133, 20, 128, 128) tiempo2"));
		Assert.Equal(1, Drawn("Label (1148, 55, 100, 30) Time"));
		Assert.Equal(1, Drawn("Label (1158, 95, 100, 30) 01:05"));
		timed.CurentTime = 80;
		Host.Frames(1);
		Assert.Equal(1, Drawn("Label (1158, 95, 100, 30) 00:00"));
	}

	static float Needle() =>
		float.Parse(GUI.Recorded.Single(l => l.Contains(" aguja rotated ")).Split(' ').Last(), CultureInfo.InvariantCulture);

	[Fact]
	public void Job10_crashes_lower_the_reward_and_the_hydrant_breaks()
	{
		City();
		Mission mission = Begin(MissionType.GoTo);
		GameObject hydrant = GameObject.Find("Hydrant");
		Run("hit Hydrant 30");
		Rigidbody body = hydrant.rigidbody;
		Assert.False(body.isKinematic);
		// Pushed away from the taxi by half the impulse of the hit: at most half the hit speed.
		Assert.InRange(body.velocity.magnitude, 1f, 15f);
		Assert.True(Vector3.Dot(body.velocity, hydrant.transform.position - Host.Taxi.transform.position) > 0);
		Assert.Contains("Hydrant at", Run("city").Split('\n').Single(l => l.EndsWith(" broken")));

		// Its drag brings it to rest within a few seconds; then it goes after its live time of 5 s.
		for (int i = 0; i < 300 && !body.IsSleeping(); i++) Host.Frames(1);
		Assert.True(body.IsSleeping());
		Run("wait 4.9");
		Assert.True(hydrant != null);
		Run("wait 0.2");
		Assert.True(hydrant == null);

		// 30 x 0.5 = 15 crash points, 10 or more: 3 x (1 - 0.5) = 1.5 instead of 4.5; stars 1.5 x 5 / 3.75.
		Assert.Equal(1, Finish(mission, 30));
		EndWindow("Not bad, but you can drive better.", 2);
	}

	// Each icon's place on the minimap from the map's centre, in the camera's right/up plane (the map and its frame come first).
	static List<Vector2> Icons()
	{
		var at = GUI.Recorded.Where(l => l.StartsWith("DrawMeshNow")).Select(l => Regex.Match(l, @"\((.+), (.+), (.+)\)"))
			.Select(m => new Vector3(F(m.Groups[1].Value), F(m.Groups[2].Value), F(m.Groups[3].Value))).ToList();
		Transform eye = Camera.main.transform;
		return at.Skip(2).Select(p => new Vector2(Vector3.Dot(p - at[0], eye.right), Vector3.Dot(p - at[0], eye.up))).ToList();
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// The icons point where the shown points lie, seen from the taxi with its heading up.
	void IconsPointAtTheOffers()
	{
		Transform taxi = Host.Taxi.transform;
		List<Vector2> icons = Icons();
		MissionPoint[] shown = All<MissionPoint>().Where(p => p.State != MissionPoint.MissionState.Hidden).ToArray();
		Assert.Equal(shown.Length, icons.Count);
		foreach (MissionPoint point in shown)
		{
			Vector3 d = point.transform.position - taxi.position;
			var seen = new Vector2(Vector3.Dot(d, taxi.right), Vector3.Dot(d, taxi.forward));
			Assert.Contains(icons, icon => Vector2.Angle(icon, seen) < 20);
		}
	}

	[Fact]
	public void Job11_minimap_shows_the_offered_points_around_the_taxi()
	{
		Boot();
		Run("click PlayButton");
		Run("wait 1");
		Assert.Equal(0, Drawn("DrawMeshNow"));
		Run("key Space");
		Offered(MissionType.GoToTime);
		Assert.Equal(3, All<MissionPoint>().Count(p => p.State == MissionPoint.MissionState.Ready));
		Assert.Equal(2 + 3, Drawn("DrawMeshNow"));
		foreach (MissionPoint point in All<MissionPoint>())
		{
			Texture icon = point.GetComponent<MinimapIcon>().IconMaterial.mainTexture;
			Assert.Equal(point.State != MissionPoint.MissionState.Ready ? null : point.Type == MissionType.GoToTime ? "clock" : "travel", icon?.name);
		}
		IconsPointAtTheOffers();
		Host.Taxi.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Frames(1);
		IconsPointAtTheOffers();

		// A map that already holds its bounding box (a copy of the city's, which made one) is sized by that box.
		GameObject map = GameObject.Find("Minimap");
		UnityEngine.Object.Instantiate(map);
		UnityEngine.Object.Destroy(map);
		Run("place 5000 5000");
		Place(Vector3.zero);
		IconsPointAtTheOffers();

		// On a mission only the destination shows, with its own icon (seen from the spawn point, in the map's middle).
		Mission mission = Begin(MissionType.GoTo);
		Place(Vector3.zero);
		Assert.Equal(2 + 1, Drawn("DrawMeshNow"));
		Assert.Equal("mission_point_inprogress", mission.Next.GetComponent<MinimapIcon>().IconMaterial.mainTexture.name);
		IconsPointAtTheOffers();
	}

	[Fact]
	public void Job12_pedestrians_walk_their_path_and_go_back_to_the_pool_out_of_sight()
	{
		City();
		PedestrianPathService service = Game.GetService<PedestrianPathService>();
		PedestrianScript[] Walkers() => All<PedestrianScript>().Where(p => p.enabled).OrderBy(p => p.name).ToArray();
		PedestrianScript[] walkers = Walkers();
		Assert.Equal(new[] { "Pedestrian00", "Pedestrian01", "Pedestrian02", "Pedestrian03" }, walkers.Select(w => w.name));
		Assert.All(walkers, w => Assert.Same(service.rootPedetrians, w.transform.parent));
		Vector3[] before = walkers.Select(w => w.transform.position).ToArray();
		Run("wait 2");
		for (int i = 0; i < walkers.Length; i++)
		{
			Vector3 p = walkers[i].transform.position;
			Assert.True(Vector3.Distance(before[i], p) > 1, walkers[i].name + " did not walk");
			// On the path's sides: x = +-15 between z 8 and 30, or z = 8 or 30 between x -15 and 15.
			bool onSide = Math.Abs(Math.Abs(p.x) - 15) < 0.01f && p.z > 7.99f && p.z < 30.01f;
			bool onEnd = (Math.Abs(p.z - 8) < 0.01f || Math.Abs(p.z - 30) < 0.01f) && Math.Abs(p.x) < 15.01f;
			Assert.True(onSide || onEnd, walkers[i].name + " off the path at " + p);
		}
		// The customers wait at the offered points, standing still.
		foreach (MissionPoint point in All<MissionPoint>().Where(p => p.State == MissionPoint.MissionState.Ready))
			Assert.Contains(All<PedestrianScript>(), h => !h.enabled && h.transform.position == point.transform.position + Vector3.up * 0.2f);

		// Far from the camera the path is put away: its walkers go back to the pool; back near, the same ones walk again.
		Run("place 2000 2000");
		Run("wait 1");
		Assert.Empty(All<PedestrianScript>());
		Assert.Equal(4, service.poolPedestrians.pool.Sum(list => list.Count));
		Place(Vector3.zero);
		Run("wait 1");
		Assert.Equal(walkers, Walkers());
		Assert.Equal(0, service.poolPedestrians.pool.Sum(list => list.Count));

		// A passenger who left the taxi is taken on by the nearest path and walks on from there.
		GameObject passenger = (GameObject)UnityEngine.Object.Instantiate(Control.humansPrefab[0], new Vector3(25f, 0f, 20f), Quaternion.identity);
		passenger.GetComponent<PedestrianScript>().enabled = false;
		Notifications<GameObject>.Invoke("OnPassengerQuitted", passenger);
		Run("wait 2");
		Assert.True(passenger.GetComponent<PedestrianScript>().enabled);
		Assert.True(Vector3.Distance(new Vector3(25f, 0f, 20f), passenger.transform.position) > 1, "the passenger did not walk");
	}

	[Fact]
	public void Job13_traffic_drives_its_loop_and_brakes_behind_the_taxi()
	{
		City();
		VehicleCar car = GameObject.Find("TrafficCar").GetComponent<VehicleCar>();
		Run("wait 4");
		// Up to the road's limit of 10 m/s at 3 m/s2, along the road.
		Assert.Equal(10f, car.Physics.velocity);
		RoadSegment road = car.State.currentRoadSegment;
		Assert.Equal("Road0", road.name);
		Near(road.GetPoint(car.State.SegmentPosition), car.transform.position);
		Near(road.Direction, car.transform.forward);

		// Set down 12 m ahead (less than 3 car lengths): the car stops behind the taxi.
		Place(road.GetPoint(car.State.SegmentPosition + 12));
		Run("wait 2");
		Assert.Equal(0f, car.Physics.velocity);
		float gap = Vector3.Distance(car.transform.position, Host.Taxi.transform.position);
		Assert.InRange(gap, 4f, 12f);
		Place(Vector3.zero);
		Run("wait 4");
		Assert.Equal(10f, car.Physics.velocity);

		// Hit, the car stops dead and starts again; the taxi keeps 7.5% of its speed.
		Host.Taxi.rigidbody.velocity = Host.Taxi.transform.forward * 10;
		Run("hit TrafficCar 10");
		Assert.InRange(car.Physics.velocity, 0.05f, 0.2f);
		Assert.InRange(Host.Taxi.rigidbody.velocity.magnitude, 0.6f, 0.75f);

		// It goes round the corner onto the next road.
		Run("wait 25");
		Assert.Equal("Road1", car.State.currentRoadSegment.name);
	}

	[Fact]
	public void Job14_score_screen_shows_the_final_score_and_its_menu_button_leaves_the_city()
	{
		City();
		Notifications.Invoke("BusLineCompleted");
		Host.Frames(1);
		Notifications<int, int>.Invoke("FinalScoreCalculated", 1234, 3);
		Assert.Equal("form GUIScoreForm(Clone)\n  \"Score\"\n  \"1234\"\n  \"Stars\"\n  \"3\"\n  [MenuButton] \"Main menu\"", Forms());

		Assert.Contains("Volviendo al menú principal", Run("click MenuButton"));
		Assert.Null(GameObject.Find("GUIScoreForm(Clone)"));
		Host.Frames(1);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void Job15_taxi_blinks_casts_its_shadow_down_and_feels_the_air()
	{
		City();
		GameObject taxi = Host.Taxi;
		BlinkLights blink = taxi.GetComponent<BlinkLights>();
		Material left = blink.leftBlinkMaterial, right = blink.rightBlinkMaterial;
		// The intensity climbs 5 a second to 2, then falls back.
		blink.LeftBlinkOn();
		Run("wait 0.3");
		Near(1.5f, left.GetFloat("_Intensity"), 0.01f);
		Assert.Equal(0f, right.GetFloat("_Intensity"));
		Run("wait 0.3");
		Near(1f, left.GetFloat("_Intensity"), 0.01f);
		blink.RightBlinkOn();
		Run("wait 0.1");
		Near(0.5f, right.GetFloat("_Intensity"), 0.01f);
		blink.BlinksOff();
		Assert.Equal((0f, 0f), (left.GetFloat("_Intensity"), right.GetFloat("_Intensity")));

		// The shadow stays 8.25 above the car, looking down, turned with the car's heading.
		taxi.transform.position = new Vector3(10, 0, 5);
		taxi.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Frames(1);
		Transform shadow = taxi.transform.Find("BlobShadow");
		Near(new Vector3(10, 8.246965f, 5), shadow.position);
		Near(-Vector3.up, shadow.forward);
		Near(Vector3.right, shadow.up);

		// At 30 m/s (29.98 after a step of rolling loss) the drag is 0.5 x 0.3 x 1.858 x 1.2041 x v^2 = 301.6 N, 0.005 m/s a step on 1200 kg.
		taxi.rigidbody.velocity = taxi.transform.forward * 30;
		Host.Frames(1);
		Near(301.6f, taxi.GetComponent<AerodynamicResistance>().dragForce, 0.1f);
		Near(29.975f, taxi.rigidbody.velocity.magnitude, 0.001f);
	}
}
