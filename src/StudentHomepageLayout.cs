/*
 * A layout whose audio store file is read from the LOCATION_STUDENT_HOMEPAGE_UNITY key.
 */
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

public class StudentHomepageLayout : Layout {
	[JsonProperty("LOCATION_STUDENT_HOMEPAGE_UNITY")]
	public CYDAVIK.Core.V1.Audio.AudioStorefile m_storeFile;
}
