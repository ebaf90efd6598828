/*
 * Holds the student homepage data returned by the web services. Newtonsoft.Json fills each field
 * from the key named in its JsonProperty, so the field names can change but the key strings must
 * match the JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1;
using Newtonsoft.Json.Converters;

public class StudentHomepageInfoPayload : Payload {
	/// <summary>
	/// Only path_info goes through ObjectOrEmptyArrayConverter.
	/// </summary>
	[JsonProperty("path_info")]
	[JsonConverter(typeof(ObjectOrEmptyArrayConverter<CYDAVIK.Classroom.V1.PathInfo>))]
	public CYDAVIK.Classroom.V1.PathInfo m_pathInfo;

	[JsonProperty("teacher")]
	public string m_teacher;

	[JsonProperty("teacher_types")]
	public Dictionary<string, string> m_teacherTypes;

	[JsonProperty("featured_info")]
	public CYDAVIK.WebServices.V1.StudentHomepageFeaturedInfo m_featuredInfo;

	[JsonProperty("things_to_do_info")]
	public CYDAVIK.WebServices.V1.StudentHomepageThingsToDoInfo[] m_thingsToDo;

	[JsonProperty("whats_new_info")]
	public CYDAVIK.WebServices.V1.StudentHomepageWhatsNewInfo m_whatsNewInfo;

	[JsonProperty("welcome_back_info")]
	public CYDAVIK.WebServices.V1.StudentHomepageWelcomeBackInfo m_welcomeBackInfo;

	[JsonProperty("child_info")]
	public CYDAVIK.WebServices.V1.StudentHomepageChildInfo m_child;

	/// <summary>
	/// The field name and the JSON key differ here, and the key string is what decides the mapping.
	/// </summary>
	[JsonProperty("china_learning_path")]
	public CYDAVIK.WebServices.V1.StudentHomepageLevelSelectorInfo m_levelSelectorInfo;
}
