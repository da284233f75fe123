using System;
using System.Linq;
using UnityEngine;

// Plays the host's part: builds one road scene from the game's scripts and runs it for five seconds.
public class Program {

	// Built as a scene file would be: inactive, then fields are set and it is activated.
	public static T Add<T> (string name, float x, float z, params Type[] more) where T : Component {
		var obj = new GameObject(name);
		obj.SetActive(false);
		obj.transform.position = new Vector3(x, 0, z);
		foreach (var type in more.Prepend(typeof(T))) obj.AddComponent(type);
		return obj.GetComponent<T>();
	}

	public static T On<T> (T c) where T : Component { c.gameObject.SetActive(true); return c; }

	// A sphere trigger on a layer; the car's headlights are one on layer 16.
	public static Collider Trigger (float x, float z, int layer, float radius = 1) {
		var trigger = Add<Collider>("Trigger", x, z);
		trigger.gameObject.layer = layer;
		trigger.isTrigger = true;
		trigger.radius = radius;
		return On(trigger);
	}

	// The object QF_GlobalSound plays through, with a clip for Sound_Explosion.
	public static AudioSource Sound () {
		var sound = Add<QF_GlobalSound>("Sound", 0, 0, typeof(AudioSource));
		sound.clips = new[] { new AudioClip { name = "Explosion" } };
		return On(sound).audio;
	}

	static void Main () {
		On(Add<GameController>("GameController", 0, 0));
		var sound = Sound();
		var car = Add<PlayerCar>("PlayerCar", 0, 0, typeof(Collider));
		car.gameObject.layer = 8;
		car.currentSpeed = 60;
		On(car);
		var follow = Add<PlayerCamera>("Camera", 0, -6, typeof(Camera), typeof(CameraShake));
		follow.myCamera = follow.GetComponent<Camera>();
		follow.target = car.transform;
		follow.targetCar = car;
		On(follow);
		var tint = Add<BasicScreenTint>("ScreenTint", 1, 0, typeof(Collider));
		tint.tintMaterial = new Material();
		On(tint);
		var chaser = On(Add<CopCarAI>("CopCarAI", -3, 30, typeof(Collider))).transform;
		var cop = On(Add<CopCar>("CopCar", 4, 25, typeof(Collider))).transform;
		var traffic = On(Add<DriveForward>("Traffic", 0, 4, typeof(Collider))).transform;
		Trigger(1, 12, 16, 4);
		var prefab = Add<ExplosionDamage>("Explosion", 0, 0, typeof(ExplosionForce), typeof(PlayGlobalSound)).gameObject;
		var missile = Add<MissileScript>("Missile", 10, 40);
		missile.target = car.transform;
		missile.speed = 15;
		missile.explosion_prefab = prefab;
		On(missile);

		for (int frame = 1; frame <= 300; frame++) {
			Engine.Step(1f / 60);
			if (frame % 60 != 0) continue;
			Console.WriteLine("t={0}s player {1} copAI {2} cop {3} traffic {4} fov {5:F1} blinded {6} tint {7:F2} sounds [{8}] missile {9}",
				frame / 60, car.transform.position, chaser.position, cop.position, traffic.position, follow.myCamera.fieldOfView,
				GameController.Instance.cars_blinded, tint.tintMaterial.color.a, string.Join(", ", sound.played.Select(c => c.name)),
				missile.gameObject.activeSelf ? "flying" : "gone");
		}
	}
}
