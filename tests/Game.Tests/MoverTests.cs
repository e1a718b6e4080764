/*
 * Builds small scenes on EffectScene's helpers to check how things move: lifts that carry a glued
 * hero, waypoint paths, pullers driven by a wheel's angle, doors and lasers whose blocking
 * collider follows their state, and a room door triggered by the camera. Each test builds inside
 * Player.Build, then alternates simulated frames, direct state changes, taps and effect start or
 * reset calls, and asserts positions, states and counters from the effects' events. Every test
 * ends with no logged errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Motion effects, movers, doors and barriers.
public class MoverTests : EffectScene
{
	// The hero lands in a lift's glue trigger, which starts it; the lift carries the hero to its target and back on reset.
	[Fact]
	public void MovingPlatformCarriesTheGluedHeroToItsTargetAndResetReturnsIt()
	{
		EffectFall lift = null;
		GameObject glue = null, hero = null;
		Player.Build(() =>
		{
			GameObject platform = Make("lift", Vector3.zero);
			Box(platform, new Vector3(3f, 0.5f, 1f));
			lift = platform.AddComponent<EffectFall>();
			lift.to = new Vector3(6f, 0f, 0f);
			lift.relativePos = true;
			lift.speedFall = 3f;
			glue = Scenes.Child(platform, "glue", new Vector3(0f, 0.75f, 0f));
			Box(glue, new Vector3(3f, 1f, 1f), true);
			glue.AddComponent<PlatformGlue>();
			// The lift starts when the hero enters the glue trigger.
			Switch<SwitchTrigger>(glue, lift).resetting = false;
			hero = Hero(new Vector3(0f, 2f, 0f));
		});
		int finished = 0, returned = 0;
		lift.onEffectFinished += e => finished++;
		lift.onEffectRestarted += e => returned++;
		// 30 frames (1 s) let the hero fall from y 2 into the trigger. The hero is parented to the
		// glue, and the lift starts moving.
		Player.Frames(30, dt);
		Assert.Same(glue.transform, hero.transform.parent);
		Assert.Equal(EffectFall.Faze.moving, lift.faze);

		// Six units at speed 3 take 2 s, so 75 more frames (2.5 s) are enough for the lift to
		// arrive once. The hero rides along at glue height.
		Player.Frames(75, dt);
		Assert.Equal(1, finished);
		Assert.Equal(new Vector3(6f, 0f, 0f), lift.transform.position);
		Assert.InRange(hero.transform.position.x, 5.9f, 6.1f);
		Assert.InRange(hero.transform.position.y, 0.7f, 0.8f);

		// Within 15 frames after reset, the lift is back at its start, and the hero, still
		// parented to it, is back near x 0.
		lift.effectReset();
		Player.Frames(15, dt);
		Assert.Equal(1, returned);
		Assert.Equal(Vector3.zero, lift.transform.position);
		Assert.InRange(hero.transform.position.x, -0.1f, 0.1f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void WaypointsRunOnceLoopOrPingPong()
	{
		WaypointController.WaypointBehaviour[] modes = { WaypointController.WaypointBehaviour.ONCE,
			WaypointController.WaypointBehaviour.LOOP, WaypointController.WaypointBehaviour.PINGPONG };
		WaypointController[] paths = new WaypointController[3];
		Player.Build(() =>
		{
			Scenes.Cameras();
			for (int i = 0; i < 3; i++)
			{
				paths[i] = Make("path" + i, new Vector3(0f, i, 0f)).AddComponent<WaypointController>();
				paths[i].behaviour = modes[i];
				// With waypoints 2 apart and speed 20, each step takes about 0.1 s (3 frames), so
				// the 2 s run covers many steps.
				paths[i].speed = 20f;
				paths[i].target = Make("cart" + i, Vector3.zero).transform;
				paths[i].waypoints = new Transform[3];
				for (int w = 0; w < 3; w++) paths[i].waypoints[w] = Make("waypoint", new Vector3(2f * w, i, 0f)).transform;
			}
		});
		// Each path's visit log starts at waypoint 0 and gets a new entry only when the current
		// index changes.
		List<int>[] visited = { new List<int> { 0 }, new List<int> { 0 }, new List<int> { 0 } };
		for (int f = 0; f < 60; f++)
		{
			Player.Frame(dt);
			for (int i = 0; i < 3; i++)
				if (visited[i][visited[i].Count - 1] != paths[i].currentWaypointIndex) visited[i].Add(paths[i].currentWaypointIndex);
		}
		// ONCE stops at the last waypoint, (4,0,0). LOOP jumps from 2 back to 0. PINGPONG turns
		// around at each end.
		Assert.Equal(new[] { 0, 1, 2 }, visited[0]);
		Assert.Equal(new Vector3(4f, 0f, 0f), paths[0].target.position);
		Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, visited[1].GetRange(0, 6));
		Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, visited[2].GetRange(0, 6));
		Assert.Empty(Player.errors);
	}

	static T Puller<T>(string name, WheelRotator wheel, bool oneWay) where T : ObjectPuller
	{
		GameObject go = Make(name, Vector3.zero);
		// A kinematic body lets the puller be placed by its script rather than by physics.
		go.AddComponent<Rigidbody>().isKinematic = true;
		T puller = go.AddComponent<T>();
		puller.wheel = wheel;
		puller.oneWay = oneWay;
		// The asserts fit angle / 360 × nasobitel. A 90° turn gives 1 unit with nasobitel 4, and
		// 90° of dial rotation with 360.
		puller.nasobitel = 4f;
		return puller;
	}

	/// <summary>
	/// Setting both the angle and its target puts the wheel at the angle at once, with no easing.
	/// </summary>
	static void Turn(WheelRotator wheel, float angle) { wheel.angle = wheel.destAngle = angle; }

	[Fact]
	public void PullersFollowTheWheelRatioAndOneWayNeverGivesBack()
	{
		WheelRotator wheel = null;
		ObjectPuller oneWay = null, twoWay = null, direct = null;
		ObjectRotatorWheel dial = null;
		Player.Build(() =>
		{
			wheel = Make("wheel", new Vector3(5f, 0f, 0f)).AddComponent<WheelRotator>();
			oneWay = Puller<ObjectPuller>("gate", wheel, true);
			twoWay = Puller<ObjectPuller>("hatch", wheel, false);
			direct = Puller<ObjectPullerUnlimited>("weight", wheel, false);
			dial = Puller<ObjectRotatorWheel>("dial", wheel, false);
			dial.smer = Vector3.forward;
			dial.nasobitel = 360f;
		});
		Turn(wheel, 90f);
		Player.Frames(60, dt);
		Assert.InRange(oneWay.transform.position.y, 0.99f, 1.01f);
		// The unlimited puller is asserted exactly, while the others get a tolerance because they
		// close in on their target over frames.
		Assert.Equal(new Vector3(0f, 1f, 0f), direct.transform.position);
		Assert.Equal(90f, dial.transform.eulerAngles.z, 2);

		Turn(wheel, 45f);
		Player.Frames(60, dt);
		// Turning back to 45° would give 0.5, but the one-way puller stays at 1. The two-way one
		// aims at 0.5 and reaches it.
		Assert.InRange(oneWay.transform.position.y, 0.99f, 1.01f);
		Assert.Equal(new Vector3(0f, 0.5f, 0f), twoWay.destination);
		Assert.InRange(twoWay.transform.position.y, 0.49f, 0.51f);
		Assert.Equal(new Vector3(0f, 0.5f, 0f), direct.transform.position);
		Assert.Equal(45f, dial.transform.eulerAngles.z, 2);
		Assert.Empty(Player.errors);
	}

	// A tap closes a pressure door through its effect; it turns solid when the closing clip ends; reset opens it.
	[Fact]
	public void TappedSwitchClosesAPressureDoorAndResetOpensIt()
	{
		PreasureDoorControl door = null;
		EffectDoor effect = null;
		EffectToggle button = null;
		Player.Build(() =>
		{
			Scenes.TouchLevel();
			GameObject go = Make("door", new Vector3(3f, 0f, 0f));
			Animation anim = Scenes.Clips(go, "preasuredoor-open", "preasuredoor-close");
			// Each clip reports animationDone at 1 s, which is how the door learns that an opening
			// or closing has ended.
			foreach (AnimationState s in anim) s.clip.AddEvent(new AnimationEvent { functionName = "animationDone", time = 1f });
			door = go.AddComponent<PreasureDoorControl>();
			door.doorAnim = anim;
			door.block = Box(Scenes.Child(go, "block", Vector3.zero), new Vector3(1f, 3f, 1f));
			door.state = DoorControlBase.State.open;
			effect = go.AddComponent<EffectDoor>();
			effect.door = door;
			effect.effectStartChange = effect.effectResetChange = true;
			effect.effectStartState = DoorControlBase.State.closing;
			effect.effectResetState = DoorControlBase.State.opening;
			button = Lamp(Vector3.zero);
			Switch<SwitchTouch>(button.gameObject, effect).resetting = false;
		});
		Assert.False(door.block.enabled);
		Tap(button);
		Assert.Equal(DoorControlBase.State.closing, door.state);
		Assert.True(door.doorAnim["preasuredoor-close"].enabled);
		// While closing, the blocking collider stays off. It turns on only when the close clip's
		// event ends the move.
		Assert.False(door.block.enabled);
		// 30 frames at 1/30 s reach the event at 1 s.
		Player.Frames(30, dt);
		Assert.Equal(DoorControlBase.State.closed, door.state);
		Assert.True(door.block.enabled);

		effect.effectReset();
		// Reset applies the reset state, opening, right away. 32 frames let the open clip's event
		// arrive.
		Assert.Equal(DoorControlBase.State.opening, door.state);
		Player.Frames(32, dt);
		Assert.Equal(DoorControlBase.State.open, door.state);
		Assert.False(door.block.enabled);
		Tap(button);
		Assert.Equal(DoorControlBase.State.closing, door.state);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void BarriersAreSolidWhenClosedOrClosingAndIgnoreTheSameStateUnlessForced()
	{
		DoorControlBase gate = null;
		LaserBarrierControl laser = null;
		EffectDoorCycle cycle = null;
		LaserAnimated beams = null;
		Player.Build(() =>
		{
			gate = Make("gate", Vector3.zero).AddComponent<DoorControlBase>();
			gate.block = Box(gate.gameObject, Vector3.one);
			gate.state = DoorControlBase.State.open;
			laser = Make("laser", Vector3.zero).AddComponent<LaserBarrierControl>();
			laser.block = Box(laser.gameObject, Vector3.one);
			laser.laser = laser.gameObject.AddComponent<MeshRenderer>();
			cycle = gate.gameObject.AddComponent<EffectDoorCycle>();
			cycle.door = gate;
			cycle.effectStartChange = cycle.effectResetChange = true;
			cycle.effectStartState = DoorControlBase.State.closing;
			beams = Make("beams", Vector3.zero).AddComponent<LaserAnimated>();
			Box(Scenes.Child(beams.gameObject, "beam", Vector3.zero), Vector3.one);
		});
		Assert.False(gate.block.enabled);
		// The laser is created blocking and visible.
		Assert.True(laser.block.enabled && laser.laser.enabled);
		laser.setState(DoorControlBase.State.opening);
		Assert.False(laser.block.enabled || laser.laser.enabled);
		laser.setState(DoorControlBase.State.closing);
		Assert.True(laser.block.enabled && laser.laser.enabled);
		// The renderer and gate block are turned off by hand, so the next calls show whether
		// setting a state re-applies it.
		laser.laser.enabled = gate.block.enabled = false;
		// Setting the same state again changes nothing, so the renderer stays off. Only the forced
		// call turns it back on.
		laser.setState(DoorControlBase.State.closing);
		gate.setState(DoorControlBase.State.open);
		Assert.False(laser.laser.enabled);
		laser.setState(DoorControlBase.State.closing, true);
		Assert.True(laser.laser.enabled);

		// Each start moves the door to the other side of its cycle: closing with block on, then
		// open with block off.
		cycle.effectStart();
		Assert.True(gate.block.enabled);
		cycle.effectStart();
		Assert.Equal(DoorControlBase.State.open, gate.state);
		Assert.False(gate.block.enabled);
		// After a third start, reset puts the cycle back, so the following start closes the door
		// again.
		cycle.effectStart();
		cycle.effectReset();
		cycle.effectStart();
		Assert.Equal(DoorControlBase.State.closing, gate.state);

		beams.SetColliderDisabled();
		Assert.False(beams.GetComponentInChildren<Collider>().enabled);
		beams.SetColliderEnabled();
		Assert.True(beams.GetComponentInChildren<Collider>().enabled);
		Assert.Empty(Player.errors);
	}

	// The room door slams the first time its bounds come into view; the checkpoint's reset re-arms it and its switch.
	[Fact]
	public void RoomDoorSlamsOnceUntilTheCheckpointResetsIt()
	{
		Camera view = null;
		RoomDoorController room = null;
		EffectToggle handle = null;
		CheckPoint checkPoint = null;
		Player.Build(() =>
		{
			view = Scenes.TouchLevel();
			GameObject go = Make("room", new Vector3(30f, 0f, 0f));
			room = go.AddComponent<RoomDoorController>();
			room.masterAnimation = go.AddComponent<EffectAnimation>();
			room.masterAnimation.animationToSwitch = Scenes.Clips(Make("walls", Vector3.zero), "shake");
			room.doorCloseAnimation = go.AddComponent<EffectAnimation>();
			room.doorCloseAnimation.animationToSwitch = Scenes.Clips(Make("leaf", Vector3.zero), "slam");
			handle = Lamp(new Vector3(30f, 2f, 0f));
			room.doorTouchSwitch = Switch<SwitchTouch>(handle.gameObject, handle);
			room.doorTouchSwitch.resetting = false;
			checkPoint = Make("checkpoint", Vector3.zero).AddComponent<CheckPoint>();
			checkPoint.resety = new EffectBase[] { room };
		});
		int slams = 0;
		room.doorCloseAnimation.onEffectStarted += e => slams++;
		Player.Frames(5, dt);
		Assert.Equal(0, slams);
		// Moving the camera 30 to the right brings the room into view, and within 5 frames the
		// door slams once.
		view.transform.position = new Vector3(30f, 0f, -10f);
		Player.Frames(5, dt);
		Assert.Equal(1, slams);
		Assert.True(room.masterAnimation.animationToSwitch.isPlaying);
		// Two taps leave the handle on.
		Tap(handle);
		Tap(handle);
		Assert.True(handle.IsOn());
		// Looking away and back again does not slam the door a second time.
		view.transform.position = new Vector3(0f, 0f, -10f);
		Player.Frames(5, dt);
		view.transform.position = new Vector3(30f, 0f, -10f);
		Player.Frames(5, dt);
		Assert.Equal(1, slams);

		// The checkpoint reset stops the shaking walls. With the camera still on the room, the
		// door slams again within two frames.
		checkPoint.resetLevelPart();
		Assert.False(room.masterAnimation.animationToSwitch.isPlaying);
		Player.Frames(2, dt);
		Assert.Equal(2, slams);
		// After the reset, a single tap leaves the handle off.
		Tap(handle);
		Assert.False(handle.IsOn());
		Assert.Empty(Player.errors);
	}
}
