/*
 * Drives a pooled car backward at 8 to 10 units per second and steers its travel toward the
 * PlayerCar object every frame. A layer-16 trigger hit marks it blinded: it adds to the shared
 * cars_blinded count, doubles the turn rate, flips the steering away from the player, and runs a
 * 3-second side drift. If the controller's ignore bonus is set at activation, Update does nothing
 * until the car is disabled and enabled again.
 */
using UnityEngine;
using System.Collections;

public class CopCarAI : MonoBehaviour {

    float Speed;
    bool right;

    bool is_blinded;

    Transform player_transform;

    bool do_nothing;

    void Start () {
        if ( player_transform == null ) {
            player_transform = GameObject.Find("PlayerCar").GetComponent<Transform>();
        }
    }

    void OnEnable () {
        if ( this.transform.position.x < 0 ) {
            this.transform.Translate(Vector3.right  * 6f );
            this.transform.rotation = Quaternion.Euler( 0 , -45 , 0 );
            right = false;
        } else {
            this.transform.Translate(-Vector3.right  * 5f );
            this.transform.rotation = Quaternion.Euler( 0 , 45 , 0 );
            right = true;
        }
        // OnEnable runs before Start on first activation, so this lookup is the one that normally
        // fills the transform before the first Update.
        if ( player_transform == null ) {
            player_transform = GameObject.Find("PlayerCar").GetComponent<Transform>();
        }
        // The flag is read once per activation and only cleared in OnDisable.
        if ( GameController.Instance.bonus_cops_ignore ) {
            do_nothing = true;
        }
        Speed = Random.Range( 8f , 10f );
    }

    void OnDisable () {
        do_nothing = false;
        is_blinded = false;
    }


    void Update () {
        if ( do_nothing ) {
            return;
        }
        transform.Translate( -Vector3.forward * Speed * Time.deltaTime );

        Vector3 aimTarget = player_transform.position- transform.position;

        // Positive y means the player is to the right of forward, e.g. forward +z and player at +x
        // gives +1; turning left then swings the backward travel toward the player.
        float dir = Vector3.Cross( transform.forward , aimTarget ).y;
        float turnSpeed = 40f;
        if ( is_blinded ) {
            turnSpeed = 80f;
            dir = -dir;
        }
        // A dir of exactly zero falls to the else branch and turns right.
        if (dir  > 0 ) {
            transform.Rotate (0,-turnSpeed*Time.deltaTime,0);
        } 
        else {
            transform.Rotate (0,turnSpeed*Time.deltaTime,0);
        }
    }

    void OnTriggerEnter ( Collider other ) {
        // Only layer 16 blinds, and each car counts toward cars_blinded once an activation.
        if ( other.gameObject.layer == 16 && !is_blinded ) {
            is_blinded = true;
            GameController.Instance.cars_blinded ++;
            StartCoroutine ( BlindedRoutine () );
        }
    }

    IEnumerator BlindedRoutine () {
        float t = 0f;
        while (t < 3) {
            // This 25 degrees per second adds on top of the steering turn in Update for about 3
            // seconds.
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
