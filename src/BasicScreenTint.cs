/*
 * Flashes a full-screen tint on damage: OnEnable clears the material's alpha, ApplyDamage sets it
 * to 1, and a coroutine fades it back out.
 */
using UnityEngine;
using System.Collections;

public class BasicScreenTint : MonoBehaviour {

	public Material tintMaterial;
	
	public void OnEnable () {
		tintMaterial.color = new Color(tintMaterial.color.r, tintMaterial.color.g, tintMaterial.color.b, 0);
	}
	
	public void ApplyDamage(float damage){		
		tintMaterial.color = new Color(tintMaterial.color.r, tintMaterial.color.g, tintMaterial.color.b, 1);
		
		// 上記でいきなり不透明にしたのを、コルーチンでじわじわ透明に戻す
		StopAllCoroutines();
		StartCoroutine(TintThread());
	}
	IEnumerator TintThread()
	{			
		while (tintMaterial.color.a > 0){	
			// Alpha drops by two per second, so a full flash fades out in about half a second.
			tintMaterial.color = new Color(tintMaterial.color.r, tintMaterial.color.g, tintMaterial.color.b, tintMaterial.color.a - Time.deltaTime * 2);
			
			yield return null;
		}
	}
}
