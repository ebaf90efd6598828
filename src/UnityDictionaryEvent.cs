using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
 
[System.Serializable]
/// <summary>
/// UnityEvent for invoking listeners which accept a Dictionary.
/// eg. Submitting data from input fields as a Dictionary.
/// </summary>
public class UnityDictionaryEvent : UnityEvent<Dictionary<string, string>> {}
