/*
 * Drives a pooled car backward from one side of x = 0 while it slowly curves, at a speed picked on
 * each activation. The first trigger contact of an activation starts a coroutine that turns the
 * car the other way for about 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class CopCar : MonoBehaviour {

    float Speed;
    bool right;

    bool is_blinded;
    void OnEnable () {
        // Left-side cars shift 6 units and face -45 degrees, right-side cars shift 5 and face +45,
        // and right records the side for every later turn.
        if ( this.transform.position.x < 0 ) {
            this.transform.Translate(Vector3.right  * 6f );
            this.transform.rotation = Quaternion.Euler( 0 , -45 , 0 );
            right = false;
        } else {
            this.transform.Translate(-Vector3.right  * 5f );
            this.transform.rotation = Quaternion.Euler( 0 , 45 , 0 );
            right = true;
        }
        Speed = Random.Range( 8f , 10f );
    }
    void OnDisable () {
        is_blinded = false;
    }
    void Update () {
        // Travel is along negative local forward, so the car moves backward relative to its
        // facing.
        transform.Translate( -Vector3.forward * Speed * Time.deltaTime );
        if ( right ) {
            transform.Rotate (0,-15*Time.deltaTime,0);
        } 
        else {
            transform.Rotate (0,15*Time.deltaTime,0);
        }
    }

    void OnTriggerEnter ( Collider other ) {
        // The flag is cleared on disable, so only the first trigger hit of an activation starts the veer.
        if ( !is_blinded ) {
            is_blinded = true;
            StartCoroutine ( BlindedRoutine () );
        }
    }

    IEnumerator BlindedRoutine () {
        float t = 0f;
        // t grows by frame time after each yield, so this runs about 3 seconds: 25 degrees per
        // second against the 15 in Update gives a net reversed turn near 10 degrees per second,
        // about 30 degrees in all.
        while (t < 3) {
            if ( right ) {
                transform.Rotate (0,Time.deltaTime*25,0);
            } 
            else {
                transform.Rotate (0,-Time.deltaTime*25,0);
            }
            yield return null;
            t += Time.deltaTime;
        }
    }

}
