/*
 * Moves forward at 4 to 7 units per second, chosen on activation. While inside a layer-16 trigger
 * it spins 60 degrees per second, and staying in a layer-18 trigger slides it toward negative x at
 * its own speed.
 */
using UnityEngine;

public class DriveForward : MonoBehaviour {
    float Speed;

    bool blinded;
    float blind_direction;

    void OnEnable () {
        Speed = Random.Range( 4f , 7f );
        blinded = false;
    }

    void Update () {
        if (blinded) {
            transform.Rotate (0,60*Time.deltaTime,0);
        }
        transform.Translate ( Vector3.forward * Speed * Time.deltaTime );
    }

    void OnTriggerEnter ( Collider other ) {
        if ( other.gameObject.layer == 16){
            // There is no guard, so every entry adds to the count again.
            GameController.Instance.cars_blinded ++;
            blinded = true;
        } 
    }

    void OnTriggerStay( Collider other ) {
        if ( other.gameObject.layer == 18 ) {
            transform.position = transform.position - new Vector3 ( Speed * Time.deltaTime , 0 , 0 );
        }
    }

    void OnTriggerExit ( Collider other ) {
        if (other.gameObject.layer == 16) {
            blinded = false;
        }
    }

}
