/*
 * Models the family-info response by reading the "member_info" array into FamilyMember records,
 * and maps its failure codes. ToString walks the member list for logging and also copes when the
 * list is missing. GetErrorObject passes the inherited m_error to GetFamilyInfoError. That class
 * recognizes code 112000 as the master account type group error and reports any other non-null
 * code as undocumented.
 */
namespace CYDAVIK.DalneTia.Models.User
{
    using System.Collections.Generic;
    using System.Text;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>Information about all the children under the main parent account.</summary>
    /// <example><code>
    /// {
    /// "status_code": 100000,
    ///  "content": [
    ///     {
    ///       "member_info": [
    ///         {
    ///           "id": "<member id>",
    ///           "firstname": "<first name>",
    ///           "gender": "M",
    ///           "avatar": "<avatar name>",
    ///           "requires_password": false,
    ///           "type_of_user": "child"
    ///         }
    ///       ]       
    ///     }
    ///   ]
    /// }
    /// </code></example>
    public class GetFamilyInfo : Payload
    {
        [JsonProperty("member_info")]
        public List<FamilyMember> memberInfo;

        public GetFamilyInfo() : base() {}

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The if covers the whole foreach. So a null memberInfo prints "memberInfo:" with
            // nothing after it instead of throwing. Otherwise each member gets a newline before
            // it.
            if (memberInfo != null)
            foreach(FamilyMember member in memberInfo)
            {
                sb.Append("\n");
                sb.Append(member.ToString());
            }
            return string.Format("[GetFamilyInfo] memberInfo:{0}", sb.ToString());
        }

        public override IEndpointError GetErrorObject()
        {
            return new GetFamilyInfoError(m_error);
        }
    }

    /// <summary>For each member we have their name, unique ID and their avatar.</summary>
    public class FamilyMember
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("firstname")]
        public string firstName;

        [JsonProperty("gender")]
        public string gender;

        [JsonProperty("avatar")]
        public string avatar;

        /// <summary>
        /// If the key is missing from the JSON, the field keeps the bool default of false.
        /// </summary>
        [JsonProperty("requires_password")]
        public bool requiresPassword;

        [JsonProperty("type_of_user")]
        public string typeOfUser;

        public FamilyMember() {}

        public override string ToString()
        {
            // Each member prints on one line, e.g. "[FamilyMember] id:7, firstName:Ann, gender:M,
            // ..." with the string fields in their order.
            return string.Format("[FamilyMember] id:{0}, firstName:{1}, gender:{2}, avatar:{3}, requiresPassword:{4}, typeOfUser:{5}", id, firstName, gender, avatar, requiresPassword, typeOfUser);
        }
    }

    public class GetFamilyInfoError : EndpointError
    {
        private const int MASTER_ACCOUNT_TYPE_GROUP_INVALID = 112000;
        private const string MASTER_ACCOUNT_TYPE_GROUP_INVALID_MESSAGE = "If the master account type group is not 'parent' or 'parent_demo'.";

        public GetFamilyInfoError(ErrorCode code) : base(code, allPossibleErrors)
        { }

        /// <summary>
        /// This error is created once and shared. The same instance sits in allPossibleErrors and
        /// in every result for code 112000.
        /// </summary>
        private static readonly ResponseError MasterAccountTypeGroupInvalid = new ResponseError(MASTER_ACCOUNT_TYPE_GROUP_INVALID, MASTER_ACCOUNT_TYPE_GROUP_INVALID_MESSAGE);

        /// <summary>
        /// It is declared after MasterAccountTypeGroupInvalid so that static initialization finds
        /// that error already built.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError> {MasterAccountTypeGroupInvalid};

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            // A null code only logs an error, and the caller then gets an empty list.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case MASTER_ACCOUNT_TYPE_GROUP_INVALID:
                        errors.Add(MasterAccountTypeGroupInvalid);
                        break;
                    // Any other code, e.g. 100110, is wrapped by ResponseError.UndocumentedError
                    // along with its number.
                    default:
                        errors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return errors;
        }
    }
}
