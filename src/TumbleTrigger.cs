using UnityEngine;

public class TumbleTrigger : MonoBehaviour {

	/// <summary>
	/// Sends DieSilent to each layer-8 object that enters this trigger.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if(other.gameObject.layer == 8){
			other.gameObject.SendMessage("DieSilent");
		}
	}
}
