/*
 * Extends the generic web services response with a layout field, read from the "layout" JSON key
 * through ObjectOrEmptyArrayConverter.
 */
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json.Converters;

public class StudentHomepageCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload {
	[JsonProperty("layout")]
	[JsonConverter(typeof(ObjectOrEmptyArrayConverter<StudentHomepageLayout>))]
	public StudentHomepageLayout m_layout;
}
