/*
 * Empty marker component; it declares no fields or methods.
 */
using UnityEngine;

public class LondonCollider : MonoBehaviour {
}
