/*
 * Models the children-info response: a list of Child records and one Parent record, each with
 * first name, member id and avatar read as strings by Json.NET. ToString lists each child on its
 * own line and then the parent. GetErrorObject passes m_error to GetChildrenInfoError.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Text;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetChildrenInfo : Payload
	{
		[JsonProperty ("children")]
		public List<Child> children;

		[JsonProperty ("parent")]
		public Parent parent;
		
		public GetChildrenInfo ()
		{
		}
		
		public override string ToString ()
		{
			StringBuilder childStringBuilder = new StringBuilder ();
			
			// A missing children array is replaced by an empty list, so the dump shows an empty
			// children section instead of failing.
			foreach (Child child in children ?? new List<Child> ()) {
				childStringBuilder.Append ("\n");
				childStringBuilder.Append (child.ToString ());
			}
			
			// parent is passed as an object, so a null parent prints as empty text.
			return string.Format ("[GetChildrenInfo] children:{0}\n[GetChildrenInfo] parent:\n{1}", childStringBuilder.ToString (), parent);
		}

		public override IEndpointError GetErrorObject ()
		{
			return new GetChildrenInfoError (m_error);
		}
	}
	
	public class Child
	{
		[JsonProperty ("first_name")]
		public string first_name;
		
		[JsonProperty ("member_id")]
		public string member_id;
		
		[JsonProperty ("avatar")]
		public string avatar;
		
		public Child ()
		{
		}
		
		public override string ToString ()
		{
			return string.Format ("[Child] first_name:{0}, member_id:{1}, avatar:{2}", first_name, member_id, avatar);
		}
	}
	
	public class Parent
	{
		[JsonProperty ("first_name")]
		public string first_name;
		
		[JsonProperty ("member_id")]
		public string member_id;
		
		[JsonProperty ("avatar")]
		public string avatar;
		
		public Parent ()
		{
		}
		
		public override string ToString ()
		{
			return string.Format ("[Parent] first_name:{0}, member_id:{1}, avatar:{2}", first_name, member_id, avatar);
		}
	}
}
