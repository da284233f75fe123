/*
 * Static helpers that load textures, text assets and prefabs from Resources by path; the two
 * readers log a message when nothing is found.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour {

	/******************************************************/
	// 画像ファイル（PNG支持）読込
	public static Texture2D ReadImage(string FileName){
		Texture2D tex = Resources.Load(FileName) as Texture2D;
		
		if(tex == null){
			Debug.Log("FileUtility:ReadImage:Error: '" + FileName + "' not found.");
			return null;
		}
		
		return tex;
	}
	/******************************************************/
	
	/******************************************************/
	// 外部ファイル（シナリオ等）の読込
	public static string ReadData(string FileName){
		TextAsset textAsset = Resources.Load(FileName) as TextAsset;
		
		if(textAsset == null){
			Debug.Log("FileUtility:ReadData:Error: '" + FileName + "' not found.");
			// On failure this returns an error message rather than null, so callers always get a
			// string back.
			return "Error: '" + FileName + "' not found.";
		}
		
		return textAsset.text;
	}
	/******************************************************/
	
	/******************************************************/
	// 見本となるプレファブから、GameObjectをインスタンス化する関数
	// 各文章要素として使うプレファブをこれで呼び出す
	public static GameObject InstantiateObject(string FileName){
		
		// Returns a new scene copy of the prefab, not the loaded asset itself.
		return Instantiate(Resources.Load(FileName) as GameObject) as GameObject;	
	}
	/******************************************************/
}
