namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class ResetChildPathError : EndpointError
    {
        /// <summary>
        /// Error code for when the child is not associated with the parent.
        /// </summary>
        private const int CHILD_NOT_ASSOCIATED_WITH_PARENT = 111000;

        /// <summary>
        /// Error code for when the parent is not able to determine the position of the child on the learning path to check (progress status like I that doesn't have a name).
        /// </summary>
        private const int CANNOT_DETERMINE_PATH_POSITION = 110125;

        /// <summary>
        /// Error code for when child is already at the start of the learn path.
        /// </summary>
        private const int CHILD_ALREADY_AT_START = 110126;
        
        /// <summary>
        /// Error message for when the child is not associated with the parent.
        /// </summary>
        private const string CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE = "Child is not associated with parent.";

        /// <summary>
        /// Error message for when the parent is not able to determine the position of the child on the learning path to check (progress status like I that doesn't have a name).
        /// </summary>
        private const string CANNOT_DETERMINE_PATH_POSITION_MESSAGE = "Cannot determine child's current path position.";

        /// <summary>
        /// Error message for when child is already at the start of the learn path.
        /// </summary>
        private const string CHILD_ALREADY_AT_START_MESSAGE = "Child is already at start of current path.";

        /// <summary>
        /// Response error for when the child is not associated with the parent.
        /// </summary>
        private static readonly ResponseError ChildNotAssociatedWithParent = new ResponseError(CHILD_NOT_ASSOCIATED_WITH_PARENT, CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);

        /// <summary>
        /// Response error for when the parent is not able to determine the position of the child on the learning path to check (progress status like I that doesn't have a name).
        /// </summary>
        private static readonly ResponseError CannotDeterminePathPosition = new ResponseError(CANNOT_DETERMINE_PATH_POSITION, CANNOT_DETERMINE_PATH_POSITION_MESSAGE);

        /// <summary>
        /// Response error for when child is already at the start of the learn path.
        /// </summary>
        private static readonly ResponseError ChildAlreadyAtStart = new ResponseError(CHILD_ALREADY_AT_START, CHILD_ALREADY_AT_START_MESSAGE);

        public ResetChildPathError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */
        }

        /// <summary>
        /// List of all possible errors.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            ChildNotAssociatedWithParent,
            CannotDeterminePathPosition,
            ChildAlreadyAtStart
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
                    case CHILD_NOT_ASSOCIATED_WITH_PARENT:
                        responseErrors.Add(ChildNotAssociatedWithParent);
                        break;
                    case CANNOT_DETERMINE_PATH_POSITION:
                        responseErrors.Add(CannotDeterminePathPosition);
                        break;
                    case CHILD_ALREADY_AT_START:
                        responseErrors.Add(ChildAlreadyAtStart);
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
