/*
 * Shakes the camera around the local position recorded in Start; each Shake call runs its own
 * coroutine that jitters the position randomly for shakeTime seconds and then restores it.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

	Vector3 returnPosition;

	// Use this for initialization
	void Start () {
		// シェイクの後のカメラ位置を記憶
		returnPosition = transform.localPosition;
	}
	
	// カメラをシェイクするメソッド
	/**********************************************/
	public void Shake(float shakeP,float shakeTime){
		StartCoroutine(ShakeThread(shakeP,shakeTime));
	}
	/**********************************************/
	
	IEnumerator ShakeThread(float shakeP,float shakeTime)
	{
		float startTime = Time.time;		
		
		while(Time.time < startTime + shakeTime){
		
			// カメラの位置をゆらす
			transform.localPosition = returnPosition + Random.insideUnitSphere * shakeP;
			
            yield return null;     
		}		
		// カメラの位置を元に戻す
		transform.localPosition = returnPosition;
	}

}
