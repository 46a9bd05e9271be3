/*
 * Each test checks one of the shared rules the city jobs rest on: event dispatch, string hashing,
 * blackboard conversion, profile persistence, activity lifecycles, object pooling, the maths,
 * geometry, random and easing helpers, level-info texts and pedestrian path stepping. The
 * Notifications registries are reached statically, so their listeners outlive a test. Tests that
 * add listeners or change the current culture undo it in finally blocks. Boot, Obj, Near and
 * Engine come from TestBase: Engine.Frame advances one frame and Engine.Reset ends the running
 * game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: events, blackboard, profile, activities, pool, helpers' maths, level texts, pedestrian paths.
public class RuleTests : TestBase
{
	[Fact]
	public void Notifications_go_to_higher_priorities_first_and_remove_takes_every_copy()
	{
		var calls = new List<string>();
		Callback low = () => calls.Add("low"), mid = () => calls.Add("mid"), high = () => calls.Add("high");
		Notifications.AddListener("RuleEvent", low, 1);
		Notifications.AddListener("RuleEvent", high, 5);
		// mid is registered twice at the same priority, and both copies stay: the invoke below
		// calls it twice.
		Notifications.AddListener("RuleEvent", mid, 3);
		Notifications.AddListener("RuleEvent", mid, 3);
		try
		{
			Notifications.Invoke("RuleEvent");
			// The order follows priority from highest to lowest: high (5), both mids (3), then low
			// (1).
			Assert.Equal(new[] { "high", "mid", "mid", "low" }, calls);

			calls.Clear();
			// Raising low to 9 puts it ahead of high. A single RemoveListener on mid drops both
			// copies, leaving only two calls.
			Notifications.ChangeListenerPriority("RuleEvent", low, 9);
			Notifications.RemoveListener("RuleEvent", mid);
			Notifications.Invoke("RuleEvent");
			Assert.Equal(new[] { "low", "high" }, calls);

			// An event with an argument has listeners of its own under the same name.
			calls.Clear();
			// Listeners with one argument are kept apart from those without, even under the same
			// event name. The Heard helper is disposed at the end of the try block.
			using var ints = new Heard<int>("RuleEvent");
			Notifications<int>.Invoke("RuleEvent", 7);
			Assert.Equal(new[] { 7 }, ints.Values);
			Assert.Empty(calls);
		}
		finally
		{
			// mid is already gone. Only low and high need removing, or they would stay in the
			// static registry after this test.
			Notifications.RemoveListener("RuleEvent", low);
			Notifications.RemoveListener("RuleEvent", high);
		}
	}

	// While an event runs, a listener added on another thread waits for it to end: events of 0 to 3 arguments.
	[Fact]
	public void Notifications_added_on_another_thread_wait_for_the_running_event()
	{
		Thread other = null;
		bool addedDuringEvent = false;
		// Runs the add on a new thread and waits up to 100 ms. Join returns true only if the add
		// finished within that time, that is, while the event was still running.
		void AddElsewhere(Action add)
		{
			other = new Thread(() => add());
			other.Start();
			addedDuringEvent = other.Join(100);
		}
		// invoke fires the start listener of the matching arity, which sets other. The full Join
		// then lets the add finish once the event is over, and the flag must show it did not
		// finish earlier.
		void Check(Action invoke)
		{
			invoke();
			other.Join();
			Assert.False(addedDuringEvent);
		}
		Callback none = () => { };
		Callback<int> one = a => { };
		Callback<int, int> two = (a, b) => { };
		Callback<int, int, int> three = (a, b, c) => { };
		// Each arity has its own registry, so each Invoke below reaches exactly one of these four
		// starters.
		Callback start0 = () => AddElsewhere(() => Notifications.AddListener("Threaded", none));
		Callback<int> start1 = a => AddElsewhere(() => Notifications<int>.AddListener("Threaded", one));
		Callback<int, int> start2 = (a, b) => AddElsewhere(() => Notifications<int, int>.AddListener("Threaded", two));
		Callback<int, int, int> start3 = (a, b, c) => AddElsewhere(() => Notifications<int, int, int>.AddListener("Threaded", three));
		Notifications.AddListener("Threaded", start0);
		Notifications<int>.AddListener("Threaded", start1);
		Notifications<int, int>.AddListener("Threaded", start2);
		Notifications<int, int, int>.AddListener("Threaded", start3);
		try
		{
			Check(() => Notifications.Invoke("Threaded"));
			Check(() => Notifications<int>.Invoke("Threaded", 1));
			Check(() => Notifications<int, int>.Invoke("Threaded", 1, 2));
			Check(() => Notifications<int, int, int>.Invoke("Threaded", 1, 2, 3));
		}
		finally
		{
			// Each arity needs both its starter and the listener its thread added removed.
			Notifications.RemoveListener("Threaded", start0);
			Notifications.RemoveListener("Threaded", none);
			Notifications<int>.RemoveListener("Threaded", start1);
			Notifications<int>.RemoveListener("Threaded", one);
			Notifications<int, int>.RemoveListener("Threaded", start2);
			Notifications<int, int>.RemoveListener("Threaded", two);
			Notifications<int, int, int>.RemoveListener("Threaded", start3);
			Notifications<int, int, int>.RemoveListener("Threaded", three);
		}
	}

	[Fact]
	public void StringHelper_hash_depends_on_each_character_and_its_place()
	{
		// The empty string hashes to a fixed constant. The hash of "ab" differs from that of "ba",
		// and a name differs from a longer name that starts with it.
		Assert.Equal(3074457345618258791ul, StringHelper.Hash(""));
		Assert.NotEqual(StringHelper.Hash("ab"), StringHelper.Hash("ba"));
		Assert.NotEqual(StringHelper.Hash("OnLoadLevel"), StringHelper.Hash("OnLoadLevelInfo"));
		Assert.True(StringHelper.FindStringInArray("Manhattan", new[] { "Menu", "Manhattan" }));
		// The array lookup is case-sensitive: "manhattan" does not match "Manhattan".
		Assert.False(StringHelper.FindStringInArray("manhattan", new[] { "Menu", "Manhattan" }));
	}

	[Fact]
	public void Blackboard_converts_to_the_type_asked_for()
	{
		var board = new Blackboard();
		// The value is stored as a string and converted to float on read.
		board.SetVariable("music_volume", 0.3f.ToString(), true);
		Near(0.3f, board.GetVariable<float>("music_volume"));
		board.SetVariable("quality", 2, true);
		// With false as the third argument, the stored 2 is kept.
		board.SetVariable("quality", 1, false);
		Assert.Equal(2f, board.GetVariable<float>("quality"));
		// A missing key reads as the type's default: 0 for a float, null for a GameObject.
		Assert.Equal(0f, board.GetVariable<float>("missing"));
		Assert.Null(board.GetVariable<GameObject>("target"));

		// A volume written where the decimal separator is a comma reads back the same.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// Under de-DE, 0.5f.ToString() writes "0,5", and the read must still give 0.5.
			// CurrentCulture belongs to the thread, so the finally block restores it for later
			// tests.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			board.SetVariable("fx_volume", 0.5f.ToString(), true);
			Near(0.5f, board.GetVariable<float>("fx_volume"));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void Profile_progress_and_settings_survive_a_restart()
	{
		TestGame game = Boot();
		Obj("Localization").AddComponent<Localization>();
		var profile = game.Add<ProfileService>();
		Localization.instance.currentLanguage = "Spanish";
		// The three settings are written as a string, a float and an int. The load must return
		// each of them in the type asked for.
		Game.Blackboard.SetVariable("music_volume", "0.25", true);
		Game.Blackboard.SetVariable("fx_volume", 0.75f, true);
		Game.Blackboard.SetVariable("quality", 2, true);
		profile.Tier = 2;
		profile.Money = 150;
		profile.SaveProfile();

		// A restart: nothing left in memory, the settings read back from their folder.
		Engine.Reset();
		PlayerPrefs.Folder = PlayerPrefs.Folder;
		game = Boot();
		// Localization is created before LoadProfile, so the saved language has an instance to
		// apply to.
		var localization = Obj("Localization").AddComponent<Localization>();
		profile = game.Add<ProfileService>();
		// Loading must raise OnQualityChanged exactly once.
		int qualityChanges = 0;
		Callback onQuality = () => qualityChanges++;
		Notifications.AddListener("OnQualityChanged", onQuality);
		try { profile.LoadProfile(); }
		finally { Notifications.RemoveListener("OnQualityChanged", onQuality); }

		Assert.Equal(2, profile.Tier);
		Assert.Equal(150, profile.Money);
		Near(0.25f, Game.Blackboard.GetVariable<float>("music_volume"));
		Near(0.75f, Game.Blackboard.GetVariable<float>("fx_volume"));
		Assert.Equal(2, Game.Blackboard.GetVariable<int>("quality"));
		Assert.Equal(1, qualityChanges);
		Assert.Equal("Spanish", localization.currentLanguage);
	}

	/// <summary>
	/// Logs each lifecycle hook with its name, so the tests can check the order of init, frame and
	/// deinit across parent and child.
	/// </summary>
	sealed class Probe : Activity
	{
		readonly string name;
		readonly List<string> log;
		public Probe(string name, List<string> log) { this.name = name; this.log = log; }
		protected override void OnInitialize() => log.Add("init " + name);
		protected override void OnFrame() => log.Add("frame " + name);
		protected override void OnDeInitialize() => log.Add("deinit " + name);
	}

	[Fact]
	public void Activities_start_at_the_next_frame_and_go_down_with_their_children()
	{
		Activity root = Boot().Add<ActivitiesService>().Root;
		var log = new List<string>();
		Probe menu = new Probe("menu", log), ask = new Probe("ask", log);
		root.AddChild(menu);
		menu.AddChild(ask);
		// AddChild alone runs nothing: initialization waits for the next frame.
		Assert.Empty(log);

		Engine.Frame();
		// The parent initializes before its child, and frames run in the same order.
		Assert.Equal(new[] { "init menu", "init ask" }, log);
		log.Clear();
		Engine.Frame();
		Assert.Equal(new[] { "frame menu", "frame ask" }, log);

		// The ask form's Yes and No both remove: the second time does nothing.
		log.Clear();
		menu.Remove();
		menu.Remove();
		// Removing the parent takes the child down first. The second Remove finds nothing left to
		// take down.
		Assert.Equal(new[] { "deinit ask", "deinit menu" }, log);
		log.Clear();
		Engine.Frame();
		Assert.Empty(log);

		// Removed before it ran: never initialized, so not taken down. The game's end takes down the rest.
		var late = new Probe("late", log);
		// late is removed before any frame runs. It is never initialized, so it gets no deinit
		// either.
		root.AddChild(late);
		late.Remove();
		root.AddChild(new Probe("hud", log));
		Engine.Frame();
		// The log is cleared after hud's init and frame. Only Reset's output is checked: hud's
		// deinit, and nothing for menu or late.
		log.Clear();
		Engine.Reset();
		Assert.Equal(new[] { "deinit hud" }, log);
	}

	[Fact]
	public void Pool_hands_out_its_objects_and_takes_them_back()
	{
		GameObject cone = Obj("Cone");
		// The prefab is inactive, and the copies handed out must be switched on by Get.
		cone.active = false;
		var pool = Obj("Pool").AddComponent<GameObjectPool>();
		pool.entries = new[] { new GameObjectPool.GameObjectPoolEntry { prefab = cone, count = 2 } };
		// The pool fills on the first frame: two copies under a container named GameObjectPool.
		Engine.Frame();
		Assert.Equal(2, pool.pool[0].Count);
		Transform container = pool.pool[0][0].transform.parent;
		Assert.Equal("GameObjectPool", container.name);

		GameObject first = pool.pool[0][0];
		// Get returns the first stored copy, active and detached from the container.
		GameObject a = pool.Get("Cone");
		Assert.Same(first, a);
		Assert.True(a.active);
		Assert.Null(a.transform.parent);
		pool.Get("Cone");
		// The third Get with only two entries returns null and warns. An unknown name also returns
		// null, with its own warning.
		Assert.Null(pool.Get("Cone"));
		Assert.Contains("[warn] Prefab pooled 'Cone' with 0 entries!", Debug.Lines);
		Assert.Null(pool.Get("Truck"));
		Assert.Contains("[warn] No 'Truck' available in the pool.", Debug.Lines);

		// Returning a copy deactivates it and puts it back under the container, so the next Get
		// hands it out again.
		pool.Pool(a);
		Assert.False(a.active);
		Assert.Same(container, a.transform.parent);
		Assert.Same(a, pool.Get("Cone"));

		// With the pool empty a new one is made on request; it must go back like the others.
		GameObject extra = pool.Get("Cone", false);
		Assert.NotNull(extra);
		pool.Pool(extra);
		Assert.Same(extra, Assert.Single(pool.pool[0]));
	}

	[Fact]
	public void MathHelper_angles_roots_curves_and_clamps()
	{
		// Angles are normalized into 0 to 2π and 0 to 360, so -π/2 becomes 1.5π, and 720 becomes
		// 0.
		Near(Mathf.PI * 1.5f, MathHelper.RadianNormalized(-Mathf.PI / 2));
		Near(270f, MathHelper.DegreeNormalized(-90f));
		Near(0f, MathHelper.DegreeNormalized(720f));
		// WrapAngle maps into the range from -π to π: 1.5π becomes -π/2, and -π comes back as π.
		Near(-Mathf.PI / 2, MathHelper.WrapAngle(Mathf.PI * 1.5f));
		Near(Mathf.PI, MathHelper.WrapAngle(-Mathf.PI));

		// FastSqrt is approximate and is checked within tolerances. It is exact at 1 and gives 0
		// for a negative input.
		Near(0.2f, MathHelper.FastSqrt(0.04f), 1e-3f);
		Near(30f, MathHelper.FastSqrt(900f), 1e-2f);
		Assert.Equal(1f, MathHelper.FastSqrt(1f));
		Assert.Equal(0f, MathHelper.FastSqrt(-4f));

		Vector3 p0 = Vector3.zero, p1 = new Vector3(0, 8, 0), p2 = new Vector3(8, 8, 0), p3 = new Vector3(8, 0, 0);
		Near(p0, MathHelper.CalculateBezier(p0, p1, p2, p3, 0f));
		Near(p3, MathHelper.CalculateBezier(p0, p1, p2, p3, 1f));
		// At t = 0.5 the cubic Bezier is (p0 + 3p1 + 3p2 + p3) / 8 = (32, 48, 0) / 8 = (4, 6, 0).
		Near(new Vector3(4, 6, 0), MathHelper.CalculateBezier(p0, p1, p2, p3, 0.5f));

		Assert.Equal(5, MathHelper.Clamp(7, 0, 5));
		Assert.Equal(0, MathHelper.Clamp(-2, 0, 5));
		Assert.Equal(3, MathHelper.Clamp(3, 0, 5));
		// Lerp does not clamp t: 2 + (10 - 2) x 1.25 = 12.
		Near(12f, MathHelper.Lerp(2f, 10f, 1.25f));

		Near(0f, MathHelper.Ease(0f, 0.25f, 0.75f));
		Near(0.5f, MathHelper.Ease(0.5f, 0.25f, 0.75f));
		Near(1f, MathHelper.Ease(1f, 0.25f, 0.75f));
	}

	[Fact]
	public void MathHelper_slerp_turns_part_way_and_stays_a_rotation()
	{
		float half = Mathf.Sin(Mathf.PI / 8), halfCos = Mathf.Cos(Mathf.PI / 8);
		// A quarter turn about y. Half of it is an eighth turn: (0, sin π/8, 0, cos π/8).
		Quaternion quarterTurn = new Quaternion(0, Mathf.Sin(Mathf.PI / 4), 0, Mathf.Cos(Mathf.PI / 4));
		Quaternion mid = MathHelper.Slerp(Quaternion.identity, quarterTurn, 0.5f);
		Near(new Vector3(0, half, halfCos), new Vector3(mid.x, mid.y, mid.w));

		// Opposite quaternions take the other branch: it must start at the first and stay of unit length.
		Quaternion opposite = new Quaternion(0, 0, 0, -1);
		Quaternion start = MathHelper.Slerp(Quaternion.identity, opposite, 0f);
		Near(1f, start.w);
		Near(1f, MathHelper.GetQuatLength(MathHelper.Slerp(Quaternion.identity, opposite, 0.5f)));
	}

	[Fact]
	public void GeometryHelper_intersections_rotations_and_angles()
	{
		Vector2 hit = Vector2.zero;
		// The diagonals of the 2 by 2 square cross at (1, 1).
		Assert.True(GeometryHelper.SegmentIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), ref hit));
		Near(new Vector3(1, 1, 0), hit);
		// The segments stop short of each other. Their lines, y = x and y = 3 - x, meet at (1.5,
		// 1.5).
		Assert.False(GeometryHelper.SegmentIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(3, 0), new Vector2(4, -1), ref hit));
		// The segments are parallel (y = x and y = x + 1), so they never meet.
		Assert.False(GeometryHelper.SegmentIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 2), ref hit));

		// Lines, unlike segments, meet beyond their ends.
		GeometryHelper.LineIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(3, 0), new Vector2(4, -1), ref hit);
		Near(new Vector3(1.5f, 1.5f, 0), hit);

		// The point (2, 1) turned a quarter turn about (1, 1) lands at (1, 2).
		Near(new Vector3(1, 2, 0), GeometryHelper.RotatePoint(new Vector2(1, 1), Mathf.PI / 2, new Vector2(2, 1)));
		// The angle depends on argument order. Swapping the vectors gives 360 minus it, so it runs
		// over 0 to 360 and is not the smaller angle.
		Near(90f, GeometryHelper.Angle(new Vector2(0, 1), new Vector2(1, 0)));
		Near(270f, GeometryHelper.Angle(new Vector2(1, 0), new Vector2(0, 1)));
	}

	[Fact]
	public void RandomHelper_weighted_picks_in_proportion_and_never_a_zero_weight()
	{
		// Zero weights are never picked, and an all-zero list returns index 0.
		for (int i = 0; i < 50; i++) Assert.Equal(1, RandomHelper.Weighted(new List<int> { 0, 3, 0 }));
		Assert.Equal(0, RandomHelper.Weighted(new List<int> { 0, 0 }));
		int firsts = 0;
		// With weights 1 and 3, index 0 is expected in about 1000 of 4000 picks. The range allows
		// for random spread.
		for (int i = 0; i < 4000; i++) if (RandomHelper.Weighted(new List<int> { 1, 3 }) == 0) firsts++;
		Assert.InRange(firsts, 850, 1150);
	}

	[Fact]
	public void Easing_curves_run_from_0_to_1_and_meet_halfway()
	{
		var curves = new IEasing[] { new Easing.Linear(), new Easing.Quartic(), new Easing.Quintic(), new Easing.Sinusoidal(),
			new Easing.Circular(), new Easing.Back(), new Easing.Bounce(), new Easing.Elastic() };
		foreach (IEasing curve in curves)
		{
			Near(0f, curve.EaseOut(0f));
			Near(1f, curve.EaseIn(1f));
			Near(1f, curve.EaseOut(1f));
			Near(0.5f, curve.EaseInOut(0.5f));
		}
		// Quartic in-out in its first half is 8t⁴: 8 x 0.25⁴ = 0.03125. Back dips below 0 at
		// mid-way, and Bounce's first landing at 4/11 reaches 1.
		Near(0.03125f, new Easing.Quartic().EaseInOut(0.25f));
		Near(-0.0877f, new Easing.Back().EaseIn(0.5f));
		Near(1f, new Easing.Bounce().EaseOut(4 / 11f));
		// Exponential is checked outside the loop: its EaseIn at 0 is about 0.00098 rather than 0.
		Near(0.00098f, new Easing.Exponential().EaseIn(0f), 1e-5f);
	}

	[Fact]
	public void Easing_elastic_overshoots_and_settles()
	{
		// s = 0.3 * asin(1) / 2pi = 0.075: at t = 0.1, 2^-1 * sin(0.025 * 2pi / 0.3) + 1 = 1.25.
		Near(1.25f, new Easing.Elastic().EaseOut(0.1f), 1e-3f);
	}

	[Fact]
	public void LevelInfo_texts_for_time_stars_lock_and_difficulty()
	{
		// Seconds are truncated, not rounded: 59.99 reads 00:59.
		Assert.Equal("00:59", LevelInfo.GetTimeText(59.99f));
		Assert.Equal("10:00", LevelInfo.GetTimeText(600f));
		string a, b, c;
		// n stars give n "star" names followed by gray ones. An out-of-range count of 4 gives
		// empty names.
		LevelInfo.GetScorePicsNames(0, out a, out b, out c);
		Assert.Equal(new[] { "star_gray", "star_gray", "star_gray" }, new[] { a, b, c });
		LevelInfo.GetScorePicsNames(1, out a, out b, out c);
		Assert.Equal(new[] { "star", "star_gray", "star_gray" }, new[] { a, b, c });
		LevelInfo.GetScorePicsNames(3, out a, out b, out c);
		Assert.Equal(new[] { "star", "star", "star" }, new[] { a, b, c });
		LevelInfo.GetScorePicsNames(4, out a, out b, out c);
		Assert.Equal(new[] { "", "", "" }, new[] { a, b, c });
		Assert.Equal("check", LevelInfo.GetLockSpriteName(false));
		Assert.Equal("ID_DIFF_002", LevelInfo.DifficutlyToText(LevelInfo.DifficultyLevel.Low));
		Assert.Equal("ID_DIFF_003", LevelInfo.DifficutlyToText(LevelInfo.DifficultyLevel.Medium));
	}

	/// <summary>
	/// Builds four points 10 units apart along x as children of the path, either open or closed.
	/// </summary>
	static PedestrianPath Street(string name, bool closed)
	{
		var path = Obj(name).AddComponent<PedestrianPath>();
		path.closedPath = closed;
		path.pathPoints = new List<PedestrianPoint>();
		for (int i = 0; i < 4; i++) path.pathPoints.Add(Obj("P" + i, path.transform, new Vector3(i * 10, 0, 0)).AddComponent<PedestrianPoint>());
		return path;
	}

	[Fact]
	public void Pedestrians_walk_on_away_from_where_they_came_and_turn_at_open_ends()
	{
		PedestrianPath open = Street("Street", false), closed = Street("Block", true);
		var service = Boot().Add<PedestrianPathService>();
		// Each path is given its own number.
		int s = open.pathNumber, b = closed.pathNumber;
		List<PedestrianPoint> sp = open.pathPoints, bp = closed.pathPoints;
		Assert.NotEqual(s, b);

		// GetNextPoint continues away from the point it came from. At an open end it turns back:
		// from sp[3] after sp[2] it returns sp[2].
		Assert.Same(sp[2], service.GetNextPoint(s, sp[1], sp[0]));
		Assert.Same(sp[0], service.GetNextPoint(s, sp[1], sp[2]));
		Assert.Same(sp[2], service.GetNextPoint(s, sp[3], sp[2]));
		Assert.Same(sp[1], service.GetNextPoint(s, sp[0], sp[1]));
		// A closed path wraps round: after bp[2], bp[3] leads to bp[0], and after bp[1], bp[0]
		// leads to bp[3].
		Assert.Same(bp[0], service.GetNextPoint(b, bp[3], bp[2]));
		Assert.Same(bp[3], service.GetNextPoint(b, bp[0], bp[1]));
		Assert.Same(sp[1], service.GetPrevPoint(s, sp[2], sp[3]));
		Assert.Same(bp[1], service.GetPrevPoint(b, bp[0], bp[3]));
		// On a closed path, bp[0]'s target is one of its two neighbours, bp[1] or the
		// wrapped-round bp[3].
		Assert.Contains(service.GetTargetPoint(b, bp[0]), new[] { bp[1], bp[3] });
	}
}
