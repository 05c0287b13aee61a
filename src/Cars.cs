/*
 * Declares an empty component with no state or behaviour.
 */
using UnityEngine;

public class Cars : MonoBehaviour
{
}
