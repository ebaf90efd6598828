/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SubjectPageActivityIconLoader : MonoBehaviour
{

}
