/*
 * Each test builds a few objects by hand, adds the component under test, drives the engine with
 * Engine.Frame or Engine.Run, and then checks the results. The checks read component state, the
 * recorded GUI calls, Debug.Lines, WorldDebugInfo, or the values caught by Heard listeners. Boot,
 * Obj, Near, Temp and Heard come from TestBase, and the Heard listeners are declared with using so
 * they are disposed when the test ends. Several checks are made both before and after the same
 * frame, which pins down the exact frame on which a change shows.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 16 to 23: components that no level places, put on objects here and run through the engine's frames.
public class ComponentJobTests : TestBase
{
	[Fact]
	public void Job16_input_service_tracks_a_mouse_press_as_a_touch()
	{
		// The service is added to the booted game object so that it takes part in each
		// Engine.Frame.
		InputService input = Boot().Add<InputService>();
		using var started = new Heard<TouchEx>("OnTouchStart");
		using var moved = new Heard<TouchEx>("OnTouchMove");
		using var ended = new Heard<TouchEx>("OnTouchEnd");
		int movedEvents = 0;
		// The C# event is counted apart from the Heard listener, so the test checks that the event
		// and the OnTouchMove notification fire the same number of times.
		input.OnTouchMove += touchMoved => movedEvents++;

		// A mouse button, a key and a virtual button read Down on the frame they go down, then Press, then Up.
		(KeyState, KeyState, KeyState) States() =>
			(input.GetMouseButtonState(MouseButtons.Left), input.GetKeyState(KeyCode.Space), input.GetVirtualKeyState("Fire1"));
		Input.SetMouse(new Vector3(100, 200, 0), 0, true);
		Input.SetKey(KeyCode.Space, true);
		Input.SetButton("Fire1", true);
		// This check runs before any frame, so the Down state is visible as soon as the input is
		// set.
		Assert.Equal((KeyState.Down, KeyState.Down, KeyState.Down), States());
		Engine.Frame();
		Assert.Equal((KeyState.Press, KeyState.Press, KeyState.Press), States());
		TouchEx touch = Assert.Single(started.Values);
		// Only one touch starts on the first frame after the press.
		Assert.Equal(0, touch.ID);

		Input.SetMouse(new Vector3(110, 200, 0), 0, true);
		Engine.Frame();
		// The same TouchEx instance stays in Touches across frames, and its Position is updated in
		// place.
		Assert.Same(touch, Assert.Single(input.Touches));
		Assert.Equal(new Vector3(110, 200, 0), touch.Position);
		// The start point, then one point for each frame the mouse moved (the first frame counts as a move).
		Assert.Equal(3, touch.Path.Count);
		// The two moves are the first frame and the step from x 100 to 110, which matches the
		// three path points above.
		Assert.Equal(2, moved.Values.Count);
		Assert.Equal(2, movedEvents);

		Input.SetMouse(new Vector3(110, 200, 0), 0, false);
		Input.SetKey(KeyCode.Space, false);
		Input.SetButton("Fire1", false);
		// As with Down, Up is read before the frame that follows the release.
		Assert.Equal((KeyState.Up, KeyState.Up, KeyState.Up), States());
		Engine.Frame();
		// The end notification carries the same instance, and that instance then leaves Touches.
		Assert.Same(touch, Assert.Single(ended.Values));
		Assert.Empty(input.Touches);
	}

	[Fact]
	public void Job17_ai_tree_with_death_destroys_its_object_when_the_blackboard_says_so()
	{
		AIService ai = Boot().Add<AIService>();
		GameObject enemy = Obj("Enemy");
		// The tree is a sequence: the evalue child reads the "dead" variable, and the death task
		// only runs if that child succeeds.
		BehaviorTask tree = ai.BehaviorTaskFactory["sequence"]();
		var dead = (Evalue)ai.BehaviorTaskFactory["evalue"]();
		dead.variable = "dead";
		tree.children.Add(dead);
		tree.children.Add(ai.BehaviorTaskFactory["death"]());
		// The parent tells the death task which object to destroy.
		tree.parent = enemy;

		// With "dead" unset, the evalue child fails, so the sequence fails before it reaches
		// death.
		Assert.Equal(RunResult.Failure, tree.Run(Game.Blackboard));
		Engine.Frame();
		// Unity's overloaded comparison reports a destroyed object as null, so enemy != null means
		// the object still exists.
		Assert.True(enemy != null);

		Game.Blackboard.SetVariable("dead", true, true);
		Assert.Equal(RunResult.Success, tree.Run(Game.Blackboard));
		Assert.True(enemy != null, "destroyed at the end of the frame, not at once");
		Engine.Frame();
		Assert.True(enemy == null);
		// A Death task created without a parent fails.
		Assert.Equal(RunResult.Failure, new Death().Run(Game.Blackboard));
	}

	[Fact]
	public void Job18_animation_controller_follows_the_locomotion_state()
	{
		GameObject hero = Obj("Hero");
		Animation anim = hero.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walking", "land" })
			anim.AddClip(new AnimationClip { length = 1f }, clip);
		var locomotion = hero.AddComponent<LocomotionController>();
		var controller = hero.AddComponent<AnimationController>();

		// Forward between walk (0.6) and run (1) speed: the walk clip, played runSpeed / walkSpeed fast.
		locomotion.Velocity = new Vector3(0, 0, 0.8f);
		Engine.Frame();
		Assert.Equal(CharacterState.Moving, controller.state);
		Assert.Equal(1f, anim["walking"].weight);
		// 1 / 0.6 is about 1.667.
		Near(1f / 0.6f, anim["walking"].speed);
		Assert.Equal(0f, anim["idle"].weight);
		// The controller writes its state line to WorldDebugInfo each frame.
		Assert.Contains("State: Moving", WorldDebugInfo.Lines);

		locomotion.Velocity = Vector3.zero;
		Engine.Frame();
		Assert.Equal(CharacterState.Stationary, controller.state);
		Assert.Equal(1f, anim["idle"].weight);
		Assert.Equal(0f, anim["walking"].weight);

		// A jump takes off, stays a jump in the air and lands back on the ground; standing still,
		// the landing lasts the land clip's length (1 s, 50 frames) and then turns stationary.
		hero.SendMessage("OnJump");
		// The OnJump message turns the state to Jumping on the next frame.
		Engine.Frame();
		Assert.Equal(CharacterState.Jumping, controller.state);
		// Upward velocity keeps the state Jumping while the character is in the air.
		locomotion.Velocity = new Vector3(0, 1, 0);
		Engine.Frame();
		Assert.Equal(CharacterState.Jumping, controller.state);
		locomotion.Velocity = Vector3.zero;
		int landingFrames = 0;
		// The cap of 100 frames makes a Landing state that never ends fail the assertion instead
		// of looping forever.
		for (Engine.Frame(); controller.state == CharacterState.Landing && landingFrames < 100; Engine.Frame())
			landingFrames++;
		Assert.Equal(50, landingFrames);
		Assert.Equal(CharacterState.Stationary, controller.state);

		// Clips on a model below the controller's object, given as its target.
		GameObject rider = Obj("Rider");
		// The Animation sits on a child of the rider, so the controller must be pointed at it
		// through target.
		Animation model = Obj("Model", rider.transform).AddComponent<Animation>();
		model.AddClip(new AnimationClip { length = 1f }, "idle");
		rider.AddComponent<LocomotionController>();
		rider.AddComponent<AnimationController>().target = model;
		Engine.Frame();
		Assert.Equal(1f, model["idle"].weight);
	}

	// A level row as its prefab has it: sprites under Pictures, labels under Labels.
	static GameObject RowTemplate()
	{
		// Rows are created under a Templates object, away from the list they are later copied
		// into.
		GameObject row = Obj("Row", Obj("Templates").transform);
		UISprite selected = Obj("Selected", row.transform).AddComponent<UISprite>();
		Transform pictures = Obj("Pictures", row.transform).transform;
		foreach (string name in new[] { "lock", "star1", "star2", "star3" }) Obj(name, pictures).AddComponent<UISprite>();
		Transform labels = Obj("Labels", row.transform).transform;
		foreach (string name in new[] { "DifficultyLabel", "TitleLabel", "TimeLabel", "TimeLabelValue", "DifficultyLabelValue" })
			Obj(name, labels).AddComponent<UILabel>();
		// Only the difficulty value label is localized; the other labels take plain text.
		labels.Find("DifficultyLabelValue").gameObject.AddComponent<UILocalize>();
		var script = row.AddComponent<LevelListViewRow>();
		script.target = selected;
		script.normalSprite = "row";
		script.pressedSprite = "row_selected";
		// isToogle keeps the pressed sprite after the click, as the check at the first click
		// shows.
		script.isToogle = true;
		return row;
	}

	[Fact]
	public void Job19_level_list_fills_rows_and_selects_the_one_released()
	{
		GameObject listObject = Obj("Missions");
		// LevelsListView is added next to a UITable on the same object.
		listObject.AddComponent<UITable>();
		var list = listObject.AddComponent<LevelsListView>();
		list.ListViewRowPrefab = RowTemplate();
		list.draggablePanelObject = Obj("Panel");
		list.draggablePanelObject.AddComponent<UIDraggablePanel>();
		using var chosen = new Heard<LevelInfo>("OnLoadLevelInfo");

		list.AddMission(new LevelInfo { lineNumber = 3, name = "Harlem", stars = 2, time = 125.7f, difficulty = LevelInfo.DifficultyLevel.High, locked = true });
		list.AddMission(new LevelInfo { lineNumber = 4, name = "SoHo", stars = 0, time = 60f });
		// Each row is named "Mission_" plus its lineNumber.
		Transform first = listObject.transform.Find("Mission_3"), second = listObject.transform.Find("Mission_4");
		Assert.NotNull(first);
		Assert.NotNull(second);
		string Label(string path) => first.Find("Labels/" + path).GetComponent<UILabel>().text;
		string Sprite(Transform row, string path) => row.Find(path).GetComponent<UISprite>().spriteName;
		Assert.Equal("Harlem", Label("TitleLabel"));
		// 125.7 s is 2 min 5.7 s, shown as "02:05" with the fraction dropped.
		Assert.Equal("02:05", Label("TimeLabelValue"));
		// The difficulty goes through a localization key, not through the label text.
		Assert.Equal("ID_DIFF_004", first.Find("Labels/DifficultyLabelValue").GetComponent<UILocalize>().key);
		// With 2 stars, the first two star sprites are full and the third is gray.
		Assert.Equal(new[] { "star", "star", "star_gray" }, new[] { "star1", "star2", "star3" }.Select(s => Sprite(first, "Pictures/" + s)));
		Assert.Equal("lock", Sprite(first, "Pictures/lock"));

		// A frame must run before the selected sprite starts at "row".
		Engine.Frame();
		Assert.Equal("row", Sprite(first, "Selected"));
		UICamera.Click(first.gameObject);
		Assert.Equal("row_selected", Sprite(first, "Selected"));
		Assert.Equal("Harlem", Assert.Single(chosen.Values).name);

		UICamera.Click(second.gameObject);
		// Selecting the second row resets the first, so only one row is selected at a time.
		Assert.Equal("row", Sprite(first, "Selected"));
		Assert.Equal("row_selected", Sprite(second, "Selected"));
		Assert.Equal("SoHo", chosen.Values.Last().name);

		// Dragging (scrolling the list) selects nothing.
		UICamera.Drag(first.gameObject, new Vector2(0, 30));
		// The count stays at two, so no OnLoadLevelInfo was sent for the drag.
		Assert.Equal(2, chosen.Values.Count);
		Assert.Equal("row", Sprite(first, "Selected"));
	}

	/// <summary>
	/// Each tween scales up from zero over 0.2 s.
	/// </summary>
	static TweenScale Tween(string name, Transform parent)
	{
		var tween = Obj(name, parent).AddComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.duration = 0.2f;
		return tween;
	}

	[Fact]
	public void Job20_tooltip_shows_its_content_after_the_tween_and_goes_after_hiding()
	{
		GameObject tip = Obj("ToolTip");
		GameObject content = Obj("Content", tip.transform);
		Obj("Text", content.transform);
		TweenScale background = Tween("Background", tip.transform);
		background.eventReceiver = tip;
		// When the background tween finishes, OnShowContent is called on the tooltip object.
		background.callWhenFinished = "OnShowContent";
		Transform pictures = Obj("Pictures", tip.transform).transform;
		Tween("Arrow", pictures);
		Tween("Marco", pictures);
		var tooltip = tip.AddComponent<ToolTip>();
		Assert.False(content.active);

		Engine.Run(0.1f);
		Assert.False(content.active);
		Engine.Run(0.12f);
		// The first run of 0.1 s stops before the 0.2 s tween ends, and the total of 0.22 s passes
		// it.
		Assert.True(content.active);
		Assert.True(content.transform.Find("Text").gameObject.active);

		// Hiding plays the tweens back at twice the speed, then the tooltip is destroyed.
		tooltip.Hide();
		Assert.False(content.active);
		// Played back at double speed, the tweens take 0.1 s, so 0.14 s covers them and the
		// destroy.
		Engine.Run(0.14f);
		Assert.True(tip == null);
	}

	[Fact]
	public void Job20_notifications_form_shows_the_taxi_speed_in_kmh_and_the_goal()
	{
		Boot().Add<NGUIService>();
		GameObject taxi = Obj("Taxi");
		taxi.tag = "Player";
		// 10 m/s forward is 10 × 3.6 = 36 km/h, the text checked after the frame.
		taxi.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		taxi.AddComponent<Drivetrain>();
		GameObject form = Obj("GUINotificationsForm");
		UILabel speed = Obj("Label", Obj("Velocidad", form.transform).transform).AddComponent<UILabel>();
		// The form finds its labels by these paths: Velocidad/Label for the speed and
		// Panel/Tiempo/Label for the goal.
		UILabel goal = Obj("Label", Obj("Tiempo", Obj("Panel", form.transform).transform).transform).AddComponent<UILabel>();
		var script = form.AddComponent<GUINotificationsFormScript>();

		Engine.Frame();
		Assert.Equal("36 km/h", speed.text);
		script.SetGoal("Harlem");
		Assert.Equal("Harlem", goal.text);
	}

	[Fact]
	public void Job21_inventory_examples_equip_items_from_the_database()
	{
		var database = Obj("Items").AddComponent<InvDatabase>();
		database.databaseID = 1;
		database.items.Add(new InvBaseItem { id16 = 5, slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 7 });
		GameObject hero = Obj("Hero");
		// The ID holds the database ID in the high 16 bits and the item's id16 in the low bits, so
		// (1 << 16) | 5 is 65541. 99 has database 0, which no InvDatabase here has.
		hero.AddComponent<EquipItems>().itemIDs = new[] { (1 << 16) | 5, 99 };

		Engine.Frame();
		InvGameItem weapon = hero.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Weapon);
		Assert.Equal((1 << 16) | 5, weapon.baseItemID);
		// The level is picked within the item's range of 3 to 7.
		Assert.InRange(weapon.itemLevel, 3, 7);
		Assert.Contains("[warn] Can't resolve the item ID of 99", Debug.Lines);
		// EquipItems removes itself once it has equipped its items.
		Assert.Null(hero.GetComponent<EquipItems>());

		var bag = Obj("Bag").AddComponent<InvEquipment>();
		GameObject button = Obj("Random Item");
		button.AddComponent<EquipRandomItem>().equipment = bag;
		UICamera.Click(button);
		// The database holds a single item, so the random pick can only be that item.
		Assert.Same(database.items[0], bag.GetItem(InvBaseItem.Slot.Weapon).baseItem);
	}

	[Fact]
	public void Job22_debug_lines_and_text_are_drawn_for_one_frame()
	{
		GameObject game = Boot().gameObject;
		DrawLinesFast draw = DebugHelper.Draw;
		draw.Cross(Vector3.zero, 1f, Color.red);
		draw.Circle(Vector3.zero, 2f, Color.green);
		draw.Line(Vector3.one, Vector3.one, Color.white);
		var text = game.AddComponent<DebugComponent>();
		text.xOffset = 10;
		text.yOffset = 90;
		ScreenDebugInfo.AppendLine("Touches: 0");
		WorldDebugInfo.AppendLine("State: Moving");

		Engine.Frame();
		// 3 + 16 lines of two vertices; the zero-length line is dropped.
		Assert.Contains("GL LINES 38 vertices", GUI.Recorded);
		Assert.Contains("Label (10, 90, 600, 20) Touches: 0", GUI.Recorded);
		// The second text line is drawn 20 px below the first.
		Assert.Contains("Label (10, 110, 600, 20) State: Moving", GUI.Recorded);
		Engine.Frame();
		// Nothing is drawn again, so lines and text queued for one frame are cleared after it.
		Assert.Empty(GUI.Recorded);
	}

	[Fact]
	public void Job23_test_gives_colliders_the_material_of_their_name()
	{
		var script = Obj("City").AddComponent<test>();
		script.materials = new[] { new PhysicMaterial { name = "Asphalt" }, new PhysicMaterial { name = "Grass" }, new PhysicMaterial { name = "Sand" } };
		MeshCollider Collider(string name) => Obj(name, script.transform).AddComponent<MeshCollider>();
		// The names cover each checked case: a Road name gets Asphalt, RoadToGrass gets Grass, a
		// name containing Sand gets Sand, and Roof matches no material.
		MeshCollider road = Collider("Road 12"), verge = Collider("RoadToGrass 3"), beach = Collider("Wall Sand"), roof = Collider("Roof");

		Engine.Frame();
		Assert.Same(script.materials[0], road.material);
		Assert.Same(script.materials[1], verge.material);
		Assert.Same(script.materials[2], beach.material);
		Assert.Null(roof.material);
	}

	[Fact]
	public void Job23_viewport_frames_the_camera_between_its_markers()
	{
		// The resolution is saved here and restored in finally, so other tests run at the default
		// size.
		int width = Screen.width, height = Screen.height;
		Screen.SetResolution(400, 800, false);
		try
		{
			// An orthographic main camera that sees screen point (x, y) at world (x - 200, y - 400).
			GameObject eye = Obj("Main Camera", null, new Vector3(0, 0, -10));
			eye.tag = "MainCamera";
			Camera main = eye.AddComponent<Camera>();
			main.orthographic = true;
			// A half-height of 400 on an 800 px screen gives one world unit per pixel, with the
			// camera centred on the origin.
			main.orthographicSize = 400;
			var viewport = Obj("Minimap Camera").AddComponent<UIViewport>();
			viewport.topLeft = Obj("TopLeft", null, new Vector3(-100, 100, 0)).transform;
			// These markers land at screen (100, 500) and (300, 200).
			viewport.bottomRight = Obj("BottomRight", null, new Vector3(100, -200, 0)).transform;
			viewport.fullSize = 2;

			Engine.Frame();
			// The comment's example: markers at (100, 500) and (300, 200) give (0.25, 0.25, 0.5, 0.375).
			Rect rect = viewport.camera.rect;
			// x = 100 / 400 and y = 200 / 800 both give 0.25.
			Near(new Vector3(0.25f, 0.25f, 0), new Vector3(rect.x, rect.y, 0));
			// The width is 200 / 400 = 0.5 and the height is 300 / 800 = 0.375.
			Near(new Vector3(0.5f, 0.375f, 0), new Vector3(rect.width, rect.height, 0));
			// 0.75 is fullSize 2 times the 0.375 height fraction.
			Near(0.75f, viewport.camera.orthographicSize);
		}
		finally { Screen.SetResolution(width, height, false); }
	}

	[Fact]
	public void Job23_resources_helper_loads_a_file_found_by_name()
	{
		var layers = ResourcesHelper.FindResource<TextAsset>("Layers");
		// The Layers file is read from the resources folder and checked by part of its text.
		Assert.Contains("NGUI 8", layers.text);
		Assert.Contains("'Layers' loaded", Debug.Lines);
		// A file in a subfolder of Resources, by its name alone.
		Assert.Equal("GUIAskForm", ResourcesHelper.FindResource<GameObject>("GUIAskForm").name);
		Assert.Null(ResourcesHelper.FindResource<TextAsset>("NoSuchFile"));
		// A missing name returns null and logs a warning.
		Assert.Contains("[warn] 'NoSuchFile' not found!", Debug.Lines);
	}

	[Fact]
	public void Job23_photo_capture_copies_the_screen_and_saves_it_as_png()
	{
		// The resources root points under Temp, so the saved PNG is written there.
		Resources.Root = Path.Combine(Temp, "Resources");
		Directory.CreateDirectory(Path.Combine(Resources.Root, "Minimap"));
		GameObject eye = Obj("Camera");
		Camera cam = eye.AddComponent<Camera>();
		cam.clearFlags = CameraClearFlags.Color;
		cam.backgroundColor = Color.red;
		var photo = eye.AddComponent<PhotoCapture>();
		// The RGB24 texture is the same size as the screen, so the capture fills it.
		var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		photo.SetTexture(texture);

		Engine.Frame();
		// The top-right pixel holds the camera's red clear colour.
		Assert.Equal(Color.red, texture.GetPixel(Screen.width - 1, Screen.height - 1));
		photo.SaveTextureToFile();
		byte[] png = File.ReadAllBytes(Path.Combine(Resources.Root, "Minimap", "minimap.png"));
		// Every PNG file starts with these four signature bytes.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Bytes 16 to 19 hold the image width from the IHDR chunk, stored big-endian.
		Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
	}
}
