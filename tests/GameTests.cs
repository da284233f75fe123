/*
 * xUnit tests that each build a small scene from the game's scripts with Program's Add and On
 * helpers, step the Engine frame by frame, and check positions, headings, tint alpha, velocities
 * and played clips. xUnit makes a new instance per test, so the constructor's Engine.Reset clears
 * the static scene, trigger pairs and clock before every test. Objects are made inactive, given
 * their fields, then activated, so Awake and OnEnable see the fields already set. Parallel runs
 * are turned off because the scene, Time and Console's error writer are static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	public GameTests () { Engine.Reset(); }

	/// <summary>
	/// Takes seconds times 60 steps of 1/60 s: Run(0.25f) makes 15 steps and Run(1) makes 60.
	/// </summary>
	static void Run (float seconds) { for (int i = 0; i < seconds * 60; i++) Engine.Step(1f / 60); }

	/// <summary>
	/// Heading about y in whole degrees from 0 to 359: a forward of (-0.71, 0, 0.71) gives atan2 of
	/// -45, plus 360, mod 360, so 315.
	/// </summary>
	static float Yaw (Transform t) => ((int)Math.Round(Math.Atan2(t.forward.x, t.forward.z) * Mathf.Rad2Deg) + 360) % 360;

	/// <summary>
	/// Builds an active BasicScreenTint with a Collider at (x, 0, 0), its material red at alpha
	/// 0.7, and returns the material so a test can watch its alpha.
	/// </summary>
	static Material Tint (float x) {
		var tint = Add<BasicScreenTint>("Tint", x, 0, typeof(Collider));
		tint.tintMaterial = new Material { color = new Color(1, 0, 0, 0.7f) };
		return On(tint).tintMaterial;
	}

	[Fact]
	public void ScreenTintClearsOnEnableFlashesOnDamageAndFades () {
		var tint = Tint(0);
		// The alpha of 0.7 set before activation must be cleared to 0 by activation itself.
		Assert.Equal(new Color(1, 0, 0, 0), tint.color);
		GameObject.Find("Tint").SendMessage("ApplyDamage", 5f);
		Assert.InRange(tint.color.a, 0.96f, 1);
		// After 15 frames the flash should be roughly halved, and it must be gone within 30 more.
		Run(0.25f);
		Assert.InRange(tint.color.a, 0.4f, 0.52f);
		Run(0.5f);
		Assert.True(tint.color.a <= 0);
	}

	[Fact]
	public void CameraShakeStaysWithinPowerAndReturns () {
		var cam = On(Add<CameraShake>("Camera", 1, 3));
		// The shake starts after one frame, once the Engine has called Start.
		Run(1f / 60);
		cam.Shake(0.5f, 0.5f);
		float most = 0;
		// The frame is stepped after each sample, so the first of 20 samples is taken straight
		// after Shake; the largest offset from (1, 0, 3) must be above zero and at most the 0.5
		// power.
		for (int i = 0; i < 20; i++, Run(1f / 60)) most = Math.Max(most, Vector3.Distance(cam.transform.position, new Vector3(1, 0, 3)));
		Assert.InRange(most, 0.0001f, 0.5001f);
		Run(0.5f);
		// After 0.5 s more the camera must be back exactly where it began.
		Assert.Equal(new Vector3(1, 0, 3), cam.transform.position);
	}

	[Fact]
	public void CopCarAngledTowardMiddleDrivesBackwardsAndVeersWhenTriggered () {
		var left = On(Add<CopCar>("Cop", -2, 0, typeof(Collider))).transform;
		var right = On(Add<CopCar>("Cop", 2, 50, typeof(Collider))).transform;
		var blinded = On(Add<CopCar>("Cop", -2, 100, typeof(Collider))).transform;
		// A layer 0 trigger where the third car, also starting at x = -2, should stand once
		// activation moves it like the first.
		var hit = Trigger(4, 100, 0).transform;
		// Activation alone must move a car from x = -2 to 4 facing 315 degrees, and one from x = 2
		// to -3 facing 45.
		Assert.Equal((4f, 315f, -3f, 45f), (left.position.x, Yaw(left), right.position.x, Yaw(right)));
		var back = -left.forward;
		Run(1f / 60);
		// The car stood at (4, 0, 0) before this frame, so this is one frame's motion: it must
		// point along the car's back to three decimals and come to 7.9 to 10.1 units a second.
		var moved = left.position - new Vector3(4, 0, 0);
		Assert.Equal(1, Vector3.Dot(moved.normalized, back), 3);
		Assert.InRange(moved.magnitude, 7.9f / 60, 10.1f / 60);
		Run(1);
		Assert.True(blinded.forward.x < left.forward.x - 0.3f);
		// Each car is moved back to x = -2 while inactive and then activated again, so its
		// placement on enable runs a second time; the trigger then goes onto the blinded car so
		// the veer must repeat.
		foreach (var cop in new[] { left, blinded }) { cop.gameObject.SetActive(false); cop.position = new Vector3(-2, 0, cop.position.z); cop.gameObject.SetActive(true); }
		hit.position = blinded.position;
		Run(1);
		Assert.True(blinded.forward.x < left.forward.x - 0.3f);
	}

	[Fact]
	public void CopCarAITurnsToPlayerAwayWhenBlindedOnceAndIgnoresWithBonus () {
		var game = On(Add<GameController>("GameController", 0, 0));
		// A bare Transform named PlayerCar stands in for the player car.
		var player = On(Add<Transform>("PlayerCar", 4, -40));
		var chaser = On(Add<CopCarAI>("Cop", -2, 30, typeof(Collider))).transform;
		var blinded = On(Add<CopCarAI>("Cop", -2, 0, typeof(Collider))).transform;
		var light = Trigger(4, 0, 16).gameObject;
		// The light leaves and comes back on the blinded car, so the car enters it anew.
		void LightUp () { light.SetActive(false); Run(1f / 60); light.transform.position = blinded.position; light.SetActive(true); Run(1f / 60); }
		game.bonus_cops_ignore = true;
		var ignoring = On(Add<CopCarAI>("Cop", -2, 15, typeof(Collider))).transform;
		// Cosine between a car's back and the line to the player: it rises as the back swings
		// toward the player.
		Func<Transform, float> aim = cop => Vector3.Dot(-cop.forward, (player.position - cop.position).normalized);
		float chaserAim = aim(chaser), blindedAim = aim(blinded);
		Run(0.5f);
		// After 0.5 s the chaser must have turned toward the player and the blinded car away, each
		// by more than 0.1.
		Assert.True(aim(chaser) > chaserAim + 0.1f && aim(blinded) < blindedAim - 0.1f);
		LightUp();
		// A fresh entry still leaves the count at 1, so a car counts only once per activation.
		Assert.Equal(1, game.cars_blinded);
		// The car added while bonus_cops_ignore was set has not moved at all.
		Assert.Equal(new Vector3(4, 0, 15), ignoring.position);
		// Pooled cars start each activation afresh: no longer ignoring, and blindable again.
		game.bonus_cops_ignore = false;
		// The off-and-on cycle is what resets the cars; the flag now reads false.
		foreach (var cop in new[] { ignoring, blinded }) { cop.gameObject.SetActive(false); cop.gameObject.SetActive(true); }
		var reused = ignoring.position;
		LightUp();
		Assert.Equal(2, game.cars_blinded);
		Assert.NotEqual(reused, ignoring.position);
	}

	[Fact]
	public void DriveForwardMovesTurnsInLightAndSlidesOnLayer18 () {
		var game = On(Add<GameController>("GameController", 0, 0));
		var car = On(Add<DriveForward>("Car", 0, 0, typeof(Collider))).transform;
		var lit = On(Add<DriveForward>("Car", 10, 0, typeof(Collider))).transform;
		var sliding = On(Add<DriveForward>("Car", 50, 0, typeof(Collider))).transform;
		Trigger(10, 0, 16);
		Trigger(50, 0, 18, 3);
		Run(1);
		// One second at 4 to 7 units a second along z, with x unchanged.
		Assert.InRange(car.position.z, 3.9f, 7.1f);
		// The car at x = 10 sits in the layer 16 light, and exactly one car counts as blinded.
		Assert.Equal((0f, 1), (car.position.x, game.cars_blinded));
		var turned = Yaw(lit);
		Run(0.5f);
		// The lit car turned more than 5 degrees in the first second and holds that heading for
		// the next half second.
		Assert.True(turned > 5 && turned == Yaw(lit));
		// The car inside the layer 18 trigger of radius 3 slides toward negative x, ending 1.5 to
		// 7 units from its start.
		Assert.InRange(sliding.position.x, 43, 48.5f);
	}

	[Fact]
	public void ExplosionsFlashTintsAndPushBodiesInsideRadiusOnly () {
		Material near = Tint(1), far = Tint(10);
		var body = On(Add<Rigidbody>("Body", 2, 0, typeof(Collider)));
		var away = On(Add<Rigidbody>("Body", 10, 0, typeof(Collider)));
		On(Add<ExplosionDamage>("Explosion", 0, 0, typeof(ExplosionForce)));
		Run(1f / 60);
		// After one frame the tint 1 unit from the explosion has flashed and the one 10 away is
		// still clear.
		Assert.True(near.color.a > 0.9f && far.color.a == 0);
		// With both at y = 0, a positive y velocity needs the push's centre to lie below the body.
		Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
		// The body 10 away is outside the radius and keeps zero velocity.
		Assert.Equal(Vector3.zero, away.velocity);
	}

	[Fact]
	public void MissileExplodesAtTargetOrDriftsWithout () {
		var sound = Sound();
		var parent = On(Add<Transform>("Missiles", 0, 5));
		var target = On(Add<Transform>("Target", 3, 20));
		var missile = Add<MissileScript>("Missile", 0, 5);
		// Parenting before activation lets the test check that the explosion lands under the same
		// parent.
		missile.transform.parent = parent;
		missile.target = target;
		missile.speed = 20;
		// The prefab is a bare object that is never activated; Instantiate activates its clone and
		// names it Boom(Clone), so GameObject.Find can see it.
		missile.explosion_prefab = Add<Transform>("Boom", 0, 0).gameObject;
		var stray = On(Add<MissileScript>("Missile", 0, 0));
		stray.speed = 5;
		On(missile);
		// From (0, 5) to (3, 20) is about 15.3 units, roughly 0.77 s at speed 20, well inside 1.5
		// s.
		Run(1.5f);
		var boom = GameObject.Find("Boom(Clone)").transform;
		Assert.True(!missile.gameObject.activeSelf && boom.parent == parent && Vector3.Distance(boom.position, target.position) < 0.9f);
		Assert.Equal(new[] { "Explosion" }, sound.played.Select(c => c.name));
		var before = stray.transform.position;
		var rotation = stray.transform.rotation;
		Run(1f / 60);
		// The stray has no target, yet it moves one frame's worth of its speed, 5 / 60 units, and
		// still turns.
		Assert.Equal(5f / 60, Vector3.Distance(before, stray.transform.position), 4);
		Assert.NotEqual(rotation, stray.transform.rotation);
	}

	[Fact]
	public void PlayGlobalSoundPlaysOnEachEnable () {
		var sound = Sound();
		// Activation plays the sound once and the off-on cycle plays it again, so two explosion
		// clips are expected.
		var obj = On(Add<PlayGlobalSound>("Sfx", 0, 0)).gameObject;
		obj.SetActive(false);
		obj.SetActive(true);
		Assert.Equal(2, sound.played.Count(c => c.name == "Explosion"));
	}

	[Fact]
	public void PlayerCameraFollowsCarAndWidensWithClampedSpeed () {
		var car = On(Add<PlayerCar>("PlayerCar", 0, 10));
		car.currentSpeed = 100;
		var follow = Add<PlayerCamera>("Camera", 0, 0, typeof(Camera));
		follow.myCamera = follow.GetComponent<Camera>();
		follow.target = car.transform;
		follow.targetCar = car;
		// The expected resting point (0, 18, 2) is 8 units behind and 18 above the car at z = 10.
		follow.followDistanceSetting = -8;
		On(follow);
		Run(3);
		// Speed 100 must give a field of view of 45 to the nearest degree after 3 s.
		Assert.Equal(45, follow.myCamera.fieldOfView, 0);
		Assert.True(Vector3.Distance(new Vector3(0, 18, 2), follow.transform.position) < 0.1f);
	}

	[Fact]
	public void RandomInitialRotationTurnsByQuarters () {
		// Thirty fresh cars: every heading must be 0, 90 or 180, and each of the three must
		// appear.
		var turns = Enumerable.Range(0, 30).Select(i => Yaw(On(Add<RandomInitialRotation>("Car", 0, 0)).transform));
		Assert.Equal(new[] { 0f, 90, 180 }, turns.Distinct().OrderBy(a => a));
	}

	[Fact]
	public void RandomPositionPicksLaneStepAndMovesSpawnLanes () {
		var lanes = On(Add<Transform>("SpawnLanes", 0, 0));
		var spawner = Add<RandomPosition>("Spawner", 0, 0);
		spawner.int_min = 0;
		spawner.int_max = 1;
		// The Select is lazy, so the 30 reactivations and the inner check that the spawner copies
		// SpawnLanes' local position run only when Distinct enumerates it inside the final
		// assertion.
		var seen = Enumerable.Range(0, 30).Select(i => {
			spawner.gameObject.SetActive(false);
			Assert.Equal(On(spawner).transform.localPosition, lanes.localPosition);
			return lanes.localPosition.x;
		});
		// With int_min 0 and int_max 1, the lanes must be seen at x = 0 and x = 3.75 and nowhere
		// else.
		Assert.Equal(new[] { 0, 3.75f }, seen.Distinct().OrderBy(x => x));
	}

	[Fact]
	public void ResourceLoaderReadsTextImagesAndPrefabs () {
		// The files go to a Resources folder under the working directory, where Resources.Load
		// reads them.
		Directory.CreateDirectory("Resources");
		File.WriteAllText("Resources/notes.txt", "hello");
		File.WriteAllBytes("Resources/pic.png", new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 2, 0, 0, 0, 3 });
		// Each prefab line names one component class to add.
		File.WriteAllText("Resources/Thing.prefab", "SizeBouncer\nTextureScroller\n");
		Assert.Equal("hello", ResourceLoader.ReadData("notes"));
		Assert.Equal("Error: 'missing' not found.", ResourceLoader.ReadData("missing"));
		var pic = ResourceLoader.ReadImage("pic");
		Assert.Equal((258, 3), (pic.width, pic.height));
		Assert.Null(ResourceLoader.ReadImage("missing"));
		var a = ResourceLoader.InstantiateObject("Thing");
		// Each call must give a new object, active and carrying both listed components.
		Assert.NotSame(a, ResourceLoader.InstantiateObject("Thing"));
		Assert.True(a.activeSelf && a.GetComponent<SizeBouncer>() && a.GetComponent<TextureScroller>());
	}

	[Fact]
	public void SetUFPSDrunkHolstersWeaponAndSetsDrunkState () {
		// The player's components are added while it is inactive, and it is activated only after
		// the weapon array and the current weapon are set.
		var weapons = Add<vp_FPWeaponHandler>("Player", 0, 0, typeof(vp_FPController), typeof(vp_FPCamera), typeof(vp_FPPlayerEventHandler));
		weapons.weapons = new[] { On(Add<vp_FPWeapon>("Gun", 0, 0)) };
		weapons.CurrentWeaponID = 1;
		weapons.GetComponent<vp_FPController>().velocity = Vector3.forward;
		var drunk = Add<SetUFPSDrunk>("Drunk", 0, 0);
		drunk.Player = On(weapons).gameObject;
		On(drunk);
		Run(0.25f);
		// m_Demo is private, so it is read by reflection.
		var demo = (vp_FPSDemoManager)typeof(SetUFPSDrunk).GetField("m_Demo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(drunk);
		// Within 0.25 s the weapon must be put away, the crosshair hidden, the DrunkPerson state
		// set and the player stopped.
		Assert.Equal((0, false), (weapons.CurrentWeaponID, demo.DrawCrosshair));
		Assert.Contains("DrunkPerson", weapons.GetComponent<vp_FPPlayerEventHandler>().states);
		Assert.Equal(Vector3.zero, weapons.GetComponent<vp_FPController>().velocity);
	}

	[Fact]
	public void SizeBouncerSwingsBetweenThreeQuartersAndFiveQuarters () {
		var bouncer = On(Add<SizeBouncer>("Bouncer", 0, 0)).transform;
		// 180 frames, 3 s, of y-scale samples.
		var sizes = Enumerable.Range(0, 180).Select(i => { Run(1f / 60); return bouncer.localScale.y; }).ToList();
		Assert.Equal((0.75f, 1.25f), ((float)Math.Round(sizes.Min(), 2), (float)Math.Round(sizes.Max(), 2)));
	}

	[Fact]
	public void TextureScrollerScrollsAlongX () {
		var scroller = Add<TextureScroller>("Road", 0, 0, typeof(Renderer));
		scroller.scrollSpeed = 0.5f;
		On(scroller);
		Run(2);
		// 0.5 a second for 2 s gives an x offset of 1, and y must stay 0.
		Assert.Equal((1d, 0f), (Math.Round(scroller.renderer.material.mainTextureOffset.x, 3), scroller.renderer.material.mainTextureOffset.y));
	}

	[Fact]
	public void TumbleTriggerTakesOutOnlyThePlayerCarLayer () {
		var errors = new StringWriter();
		// Console's error stream is captured because Debug.LogError and failed SendMessage calls
		// write there.
		Console.SetError(errors);
		// The TumbleTrigger is added to a trigger that is already active, so it wakes at once.
		Trigger(0, 0, 0).gameObject.AddComponent<TumbleTrigger>();
		var car = Add<PlayerCar>("PlayerCar", 0, 0, typeof(Collider)).gameObject;
		car.layer = 8;
		var other = On(Add<PlayerCar>("Other", 0, 0, typeof(Collider))).gameObject;
		// The car gets layer 8 before it is activated; the other car keeps layer 0.
		On(car.transform);
		Run(1f / 60);
		// Only the layer 8 car is taken out, and nothing may reach the error stream.
		Assert.True(!car.activeSelf && other.activeSelf);
		Assert.Equal("", errors.ToString());
	}
}
