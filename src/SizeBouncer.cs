using UnityEngine;

public class SizeBouncer : MonoBehaviour {

	float t;
	void Update () {
		t += Time.deltaTime;
		// Scale swings between 0.75 and 1.25, one full cycle about every 2.5 seconds.
		float scaleMod = 0.25f*Mathf.Sin(t*2.5f);
		transform.localScale = new Vector3(1f+scaleMod,1f+scaleMod,1f+scaleMod);
	}
}
