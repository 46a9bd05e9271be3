using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules under the city jobs, played in the host's city (tier 0 factor 0.1, no cheat): mission rewards, stars and
// tiers (MissionControl), routes (Mission), the pause toggle (SimTaxi12).
public class MissionRuleTests : HostTestBase
{
	[Fact]
	public void Reward_per_type_with_crash_points_from_10_and_late_arrivals()
	{
		City();
		Control.tier1Price = 1000;
		// GoTo: crashes count half their strength; 10.2 + 10.2 -> 10.2 points, 10 or more: 3 x 0.5 = 1.5, stars 1.5 x 5 / 3.75.
		Mission mission = Begin(MissionType.GoTo);
		Run("hit Hydrant 10.2");
		Run("hit Hydrant 10.2");
		Assert.Equal(1, Finish(mission, 30));
		Assert.Equal(2, Stars.Last());
		// A new mission starts from no crash points: 19.8 -> 9.9, under 10: 3 x 1.5 = 4.5.
		mission = Begin(MissionType.GoTo);
		Run("hit Hydrant 19.8");
		Assert.Equal(4, Finish(mission, 30));
		Assert.Equal(6, Stars.Last());
		// 20 s late: the time counts up to the 40 allowed (4, also the reference), less 20 x 0.1: 2 x 1.5 = 3.
		Assert.Equal(3, Finish(Begin(MissionType.GoTo), 60));
		Assert.Equal(3, Stars.Last());
		// GoToTime late is quartered and crashes do not count: 6.2 x 0.25 = 1.55; reference 6.2 + 1.8 x 0.75 = 7.55.
		mission = Begin(MissionType.GoToTime);
		mission.TimeToArrive = 21;
		Run("hit Hydrant 150");
		Assert.Equal(1, Finish(mission, 62, 80));
		Assert.Equal(1, Stars.Last());
		// Route crashes count 0.75 of their strength: 13.6 -> 10.2 points: 4.8 x 0.25 = 1.2; reference 7.2, stars 0.
		mission = Begin(MissionType.Route);
		Run("hit Hydrant 13.6");
		Assert.Equal(1, Finish(mission, 48, 80));
		Assert.Equal(0, Stars.Last());
		Assert.Equal(1 + 4 + 3 + 1 + 1, Profile.Money);
	}

	[Fact]
	public void Reward_is_held_to_0_100_and_the_cheat_pulls_it_to_100_times_the_reference()
	{
		City();
		// 50 s late on 10: 1 - 5 = -4, x 1.5 = -6: nothing paid, no star (the stars are taken before the clamp).
		Assert.Equal(0, Finish(Begin(MissionType.GoTo), 60, 10));
		Assert.Equal(-30, Stars.Last());
		EndWindow("Poor ride. The customer is not happy.", 0);
		Assert.Equal(0, Profile.Money);
		Run("key Space");

		// Tier 1 with cheat 1: times scale by 0.9 and by 1 + cheat (200 units: 200 x 0.25 x 0.9 x 2 = 90 s to arrive).
		Profile.Tier = 1;
		Control.cheatFactor = 1;
		Control.tier2Price = 1000;
		Mission timed = Begin(MissionType.GoToTime);
		float distance = Vector3.Distance(timed.Start.transform.position, timed.Next.transform.position);
		Near(distance * 0.25f * 0.9f * 2, timed.TimeToArrive, 1e-3f);
		Near(distance * 0.15f * 0.9f * 2, timed.MaxTime, 1e-3f);
		// The reward becomes 100 times the reference (4.5 + 1.5 x 0.75 = 5.625): 562.5 paid as 100, stars 500.
		Assert.Equal(100, Finish(timed, 30));
		Assert.Equal(500, Stars.Last());
		Assert.Equal(100, Profile.Money);
	}

	[Fact]
	public void Tier_price_swaps_the_car_where_it_stands_resets_the_money_and_the_tier_survives_a_restart()
	{
		City();
		Control.tier1Price = 3;
		Mission mission = Begin(MissionType.GoTo);
		GameObject old = Host.Taxi;
		old.transform.rotation = Quaternion.Euler(0, 30, 0);
		// 4 paid reaches the price of 3: tier 1, and the surplus is lost.
		Assert.Equal(4, Finish(mission, 30));
		GameObject taxi = Host.Taxi;
		Assert.True(old == null);
		Assert.Equal("Taxi Tier1", taxi.name);
		Near(mission.Next.transform.position, taxi.transform.position);
		Near(30f, taxi.transform.eulerAngles.y, 1e-3f);
		Assert.Equal((1, 0), (Profile.Tier, Profile.Money));
		Assert.Same(taxi.transform, Camera.main.GetComponent<CarCameras>().target);
		Assert.Same(taxi.transform, GameObject.Find("Minimap").GetComponent<Minimap>().PlayerTransform);
		Run("key Space");
		Assert.Contains("DrawTexture (20, 445, 256, 256) velocimetro", GUI.Recorded);

		// Tier 3 is the last: its factor 0.4 gives 30 x 0.4 x 1.5 = 18, the car stays.
		Profile.Tier = 3;
		Profile.Money = 1000;
		Assert.Equal(18, Finish(Begin(MissionType.GoTo), 30));
		Assert.Equal((3, 1018), (Profile.Tier, Profile.Money));
		Assert.Same(taxi, Host.Taxi);

		// After a restart the city starts with the car of the saved tier.
		Host.Close();
		Boot();
		Run("click PlayButton");
		Run("wait 1");
		Assert.Equal("Taxi Tier3", Host.Taxi.name);
		Assert.Equal(1018, Profile.Money);
	}

	[Fact]
	public void Route_stops_count_only_in_order_and_its_time_covers_the_whole_path()
	{
		City();
		Mission route = Begin(MissionType.Route);
		// Tier 0 routes have 2 stops; only the first is shown, the start is done.
		Assert.Equal(2, route.Route.Count);
		MissionPoint first = route.Route[0], second = route.Route[1];
		Assert.Same(first, route.Next);
		Assert.Equal(MissionPoint.MissionState.InProgress, first.State);
		Assert.Equal(MissionPoint.MissionState.Hidden, second.State);
		Assert.Equal(MissionPoint.MissionState.Hidden, route.Start.State);
		float path = Vector3.Distance(route.Start.transform.position, first.transform.position) + Vector3.Distance(first.transform.position, second.transform.position);
		Near(path * 0.15f, route.MaxTime, 1e-3f);

		Run("place " + second.name);
		Assert.Same(route, Control.CurrentMission);
		Assert.Equal(new[] { first, second }, route.Route);
		Run("place " + first.name);
		Assert.Equal(new[] { second }, route.Route);
		Assert.Equal(MissionPoint.MissionState.Hidden, first.State);
		Assert.Equal(MissionPoint.MissionState.InProgress, second.State);
		Assert.Contains("Reward: ", Run("place " + second.name));
		Assert.Null(Control.CurrentMission);
		Assert.Equal(MissionPoint.MissionState.Hidden, second.State);
	}

	[Fact]
	public void Every_point_gets_offered_and_can_be_a_destination()
	{
		City();
		// The six points lie 140 to 280 apart, all in range and far enough from one another.
		var offered = new HashSet<string>();
		var reached = new HashSet<string>();
		for (int i = 0; i < 80 && (offered.Count < 6 || reached.Count < 6); i++)
		{
			offered.UnionWith(All<MissionPoint>().Where(p => p.State == MissionPoint.MissionState.Ready).Select(p => p.name));
			Mission mission = Begin(MissionType.GoTo);
			reached.Add(mission.Next.name);
			Run("place " + mission.Next.name);
			Run("key Space");
		}
		Assert.Equal(6, offered.Count);
		Assert.Equal(6, reached.Count);
	}

	[Fact]
	public void Pause_toggle_stops_time_then_removes_the_menu_and_restarts_it()
	{
		City();
		Notifications.Invoke("OnShowMenuIngame");
		Assert.Equal(0f, Time.timeScale);
		Host.Frames(1);
		Assert.Contains("[ResumeButton] \"Continue\"", Show());
		Notifications.Invoke("OnShowMenuIngame");
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(1);
		Assert.DoesNotContain("form ", Show());
		Assert.Equal(1, Drawn("velocimetro02"));
		Notifications.Invoke("OnShowMenuIngame");
		Assert.Equal(0f, Time.timeScale);
	}
}
