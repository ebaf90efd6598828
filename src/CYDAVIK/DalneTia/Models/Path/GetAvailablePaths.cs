/*
 * Models the available-paths response and maps its errors. Newtonsoft.Json fills GetAvailablePaths
 * from the "path_levels" and "path_info" keys, and each info entry becomes a PathInfo. ToString
 * flattens both lists into one log string. On failure, GetErrorObject wraps the inherited m_error
 * in a GetAvailablePathsError. That class documents no codes, so it reports any non-null code as
 * an undocumented error.
 */
namespace CYDAVIK.DalneTia.Models.Path
{
    using System.Collections.Generic;
    using System.Text;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// Defines all available paths that are available for a user.
    /// </summary>
    public class GetAvailablePaths : Payload
    {
        [JsonProperty("path_levels")]
        public List<int> pathLevels;

        [JsonProperty("path_info")]
        public List<PathInfo> pathInfo;

        /// <summary>
        /// Instantiates a new instance of GetAvailablePaths.
        /// </summary>
        public GetAvailablePaths() : base() {}

        public override string ToString()
        {
            StringBuilder pathLevelsBuilder = new StringBuilder();
            // Each entry gets a newline before it. So pathLevels [1, 2] prints as
            // "pathLevels:\n1\n2", and an empty list leaves nothing after the colon.
            foreach(int pathLevel in pathLevels)
            {
                pathLevelsBuilder.Append("\n");
                pathLevelsBuilder.Append(pathLevel.ToString());
            }

            StringBuilder pathInfoBuilder = new StringBuilder();
            // The pathInfo entries are printed the same way, each on its own line using
            // PathInfo.ToString.
            foreach(PathInfo pathLevel in pathInfo)
            {
                pathInfoBuilder.Append("\n");
                pathInfoBuilder.Append(pathLevel.ToString());
            }

            return string.Format("[GetAvailablePaths] pathLevels:{0}\npathInfo:{1}",
                pathLevelsBuilder.ToString(), pathInfoBuilder.ToString());
        }

        public override IEndpointError GetErrorObject()
        {
            // m_error comes from the Payload base class, and the error object turns its code into
            // ResponseError entries.
            return new GetAvailablePathsError(m_error);
        }
    }

    /// <summary>Information about all available paths that the user can subscribe to.</summary>
    public class PathInfo
    {
        [JsonProperty("path_id")]
        public int pathID;

        [JsonProperty("level")]
        public int level;

        [JsonProperty("name")]
        public string name;

        /// <summary>
        /// Instantiates a new instance of PathInfo.
        /// </summary>
        public PathInfo() {}

        public override string ToString()
        {
            return string.Format("[PathInfo] pathID:{0}, level:{1}, name:{2}",
                pathID, level, name);
        }
    }

    public class GetAvailablePathsError : EndpointError
    {   
        public GetAvailablePathsError(ErrorCode code) : base(code, allPossibleErrors)
        { }

        /// <summary>
        /// This list stays empty because the switch below has only a default branch.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            // A null code is logged and gives back an empty list, not an undocumented entry.
            if (code != null)
            {
                switch (code.m_code)
                {
                    // Every non-null code lands here. For example, code 100110 becomes
                    // ResponseError.UndocumentedError(100110).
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
