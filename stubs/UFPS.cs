// Stand-in for the UFPS first-person player asset (no registry serves it): only the members SetUFPSDrunk drives.
using System;
using System.Collections.Generic;
using UnityEngine;

public class vp_FPSDemoManager {
	public vp_FPController Controller;
	public vp_FPCamera Camera;
	public vp_FPWeaponHandler WeaponHandler;
	public vp_FPPlayerEventHandler PlayerEventHandler;
	public bool DrawCrosshair = true;

	public vp_FPSDemoManager (GameObject player) {
		Controller = player.GetComponent<vp_FPController>();
		Camera = player.GetComponent<vp_FPCamera>();
		WeaponHandler = player.GetComponent<vp_FPWeaponHandler>();
		PlayerEventHandler = player.GetComponent<vp_FPPlayerEventHandler>();
	}
}

public class vp_FPController : MonoBehaviour {
	public Vector3 velocity;
	public void Stop () { velocity = Vector3.zero; }
}

public class vp_FPCamera : MonoBehaviour {
	public void StopSprings () { }
	public void Refresh () { }
}

public class vp_FPWeapon : MonoBehaviour {
	public bool wielded;
	public void Wield (bool wield) { wielded = wield; }
}

// Weapon 0 is none; weapon i is weapons[i - 1].
public class vp_FPWeaponHandler : MonoBehaviour {
	public vp_FPWeapon[] weapons = new vp_FPWeapon[0];
	public int CurrentWeaponID;
	public vp_FPWeapon CurrentWeapon { get { return CurrentWeaponID == 0 ? null : weapons[CurrentWeaponID - 1]; } }
	public void SetWeapon (int i) { CurrentWeaponID = i; }
}

public class vp_FPPlayerEventHandler : MonoBehaviour {
	public HashSet<string> states = new HashSet<string>();
	public void SetState (string state, bool enabled, bool recursive, bool includeDisabled) {
		if (enabled) states.Add(state); else states.Remove(state);
	}
}

// Calls back once the delay has passed in game time, on the frame loop.
public class vp_Timer : MonoBehaviour {
	public class Handle { }
	float due;
	Action callback;

	/// <summary>
	/// The handle argument is ignored in this stub, whereas UFPS's vp_Timer binds the timer to the
	/// handle so it can be cancelled or checked.
	/// </summary>
	public static void In (float delay, Action callback, Handle handle) {
		var timer = new GameObject("vp_Timer").AddComponent<vp_Timer>();
		timer.due = Time.time + delay;
		timer.callback = callback;
	}

	void Update () {
		if (Time.time < due) return;
		gameObject.SetActive(false);
		callback();
	}
}
