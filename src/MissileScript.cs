/*
 * Steers toward target each frame, explodes once it is within 0.5 units on every axis, and drifts
 * with a random spin when it has no target.
 */
using UnityEngine;

public class MissileScript : MonoBehaviour {

	public Transform target;
	public float speed;
	
	public Vector3 randomTrend;

	public GameObject explosion_prefab;
	
	
	// Use this for initialization
	void OnEnable () {
		// Per-frame spin of up to 2 degrees per axis, used only while untargeted and rerolled on
		// each enable.
		randomTrend = new Vector3(Random.Range(-2f,2f),Random.Range(-2f,2f),Random.Range(-2f,2f));
	}
	
	// Update is called once per frame
	void Update () {
	
		if(target){
			transform.LookAt(target);
			transform.position += transform.forward * Time.deltaTime * speed;
			
			// 相手との差がある程度まで小さくなったら爆発してみる
			if(Mathf.Abs(target.position.x - transform.position.x) < 0.5f){	
					
			if(Mathf.Abs(target.position.y - transform.position.y) < 0.5f){
					
			if(Mathf.Abs(target.position.z - transform.position.z) < 0.5f){
				
				// 爆発エフェクト
				if(explosion_prefab){
					GameObject obj = Instantiate(explosion_prefab,transform.position,Quaternion.identity) as GameObject;
					// The explosion takes the missile's parent, so it sits in the same hierarchy.
					obj.transform.parent = transform.parent;
				}
				
				// 爆発音SE
				QF_GlobalSound.Play(SoundLibrary.Sound_Explosion);
				
				// リストに戻る
				gameObject.SetActive(false);
				
			}
			}
			}

		}
		else{
			// 狙う相手がいなくなったら、ふらふら動く
			transform.position += transform.forward * Time.deltaTime * speed;
			transform.Rotate(randomTrend);
		}
	}
}
