namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class GetUserSettingsError : EndpointError
    {
        /// <summary>
        /// Error code for when the member ids are bad or missing.
        /// </summary>
        private const int BAD_OR_MISSING_MEMBERIDS = 110160;
        
        /// <summary>
        /// Error code for when the providing the member ids for members not associated with logged in parent.
        /// </summary>
        private const int MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT = 110161;

        /// <summary>
        /// Error code for when one of an user's associated children do not have a path.
        /// </summary>
        private const int NO_LEARNING_PATH = 100301;

        public GetUserSettingsError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */
        }

        /// <summary>
        /// Error message for when the member ids are bad or missing.
        /// </summary>
        private const string BAD_OR_MISSING_MEMBERIDS_MESSAGE = "Bad or missing memberIDs.";

        /// <summary>
        /// Error message for when the providing the member ids for members not associated with logged in parent.
        /// </summary>
        private const string MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT_MESSAGE = "One or more memberIDs are not associated with the logged in parent.";

        /// <summary>
        /// Error message for when one of an user's associated children do not have a path.
        /// </summary>
        private const string NO_LEARNING_PATH_MESSAGE = "One or more memberIDs do not have a learning a path.";

        /// <summary>
        /// Response error for when the member ids are bad or missing.
        /// </summary>
        private static readonly ResponseError BadOrMissingMemberIDs = new ResponseError(BAD_OR_MISSING_MEMBERIDS, BAD_OR_MISSING_MEMBERIDS_MESSAGE);

        /// <summary>
        /// Response error for when the providing the member ids for members not associated with logged in parent.
        /// </summary>
        private static readonly ResponseError MembersIDsNotAssociatedWithParent = new ResponseError(MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT, MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);

        /// <summary>
        /// Response error for when one of an user's associated children do not have a path.
        /// </summary>
        private static readonly ResponseError NoLearningPath = new ResponseError(NO_LEARNING_PATH, NO_LEARNING_PATH_MESSAGE);

        /// <summary>
        /// List of all possible errors.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            BadOrMissingMemberIDs,
            MembersIDsNotAssociatedWithParent,
            NoLearningPath
        };

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        /// <summary>
        /// Adds errors to list of errors determined from an error code.
        /// </summary>
        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();

            if (code != null)
            {
                int errorCode = code.m_code;
                switch (errorCode)
                {
                    case BAD_OR_MISSING_MEMBERIDS:
                        responseErrors.Add(BadOrMissingMemberIDs);
                        break;
                    case MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT:
                        responseErrors.Add(MembersIDsNotAssociatedWithParent);
                        break;
                    case NO_LEARNING_PATH:
                        responseErrors.Add(NoLearningPath);
                        break;
                    default:
                        responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return responseErrors;
        }
    }
}
