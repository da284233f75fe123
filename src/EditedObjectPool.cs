/*
 * A MonoBehaviour with no members; attaching it adds nothing.
 */
using UnityEngine;

public class EditedObjectPool : MonoBehaviour {
}
