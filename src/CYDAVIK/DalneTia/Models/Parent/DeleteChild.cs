/*
 * Models the delete-child call. DeleteChild is a response payload with no data fields, and
 * DeleteChildError maps the server's numeric error code to one of seven fixed ResponseError
 * values. Each code constant is paired with a message constant and a static ResponseError built
 * from the two. Those statics are gathered into allPossibleErrors for the base constructor, and
 * GenerateResponseErrors picks the match with a switch. Codes outside the seven become
 * undocumented errors.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class DeleteChild : Payload
	{
		public DeleteChild ()
		{
		}
		
		/// <summary>
		/// There are no fields to show, so the dump is a fixed string.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[DeleteChild] No Payload Information");
		}

		public override IEndpointError GetErrorObject ()
		{
			return new DeleteChildError (m_error);
		}
	}

	public class DeleteChildError : EndpointError
	{
		//Student specific errors
		private const int CHILD_NOT_ASSOCIATED_WITH_PARENT = 110108;
		private const int CHILD_NOT_FOUND = 110136;
		private const int TRYING_TO_DELETE_PARENT_ACCOUNT = 110109;
		private const int STUDENT_NOT_LINKED_TO_TEACHER = 110110;
		private const int STUDENT_ACCOUNT_USED_BY_STUDENT = 110111;
		private const int STUDENT_ACCOUNT_USED_BY_PARENT = 110112;
		private const int CHILD_ALREADY_DELETED = 110113;


		/// <summary>
		/// Each message pairs one-to-one with a code constant above, and the ResponseError statics
		/// below join each pair.
		/// </summary>
		private const string CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE = "Child is not associated with parent.";
		private const string CHILD_NOT_FOUND_MESSAGE = "Child could not be found in system.";
		private const string TRYING_TO_DELETE_PARENT_ACCOUNT_MESSAGE = "Trying to delete parent account.";
		private const string STUDENT_NOT_LINKED_TO_TEACHER_MESSAGE = "Student is not linked to teacher.";
		private const string STUDENT_ACCOUNT_USED_BY_STUDENT_MESSAGE = "Student account has been used by the student.";
		private const string STUDENT_ACCOUNT_USED_BY_PARENT_MESSAGE = "Student account has been used by the parent.";
		private const string CHILD_ALREADY_DELETED_MESSAGE = "Child is already deleted.";



		
		/// <summary>
		/// allPossibleErrors is static and filled before any instance exists, so the base
		/// constructor receives all seven entries.
		/// </summary>
		public DeleteChildError (ErrorCode code) : base (code, allPossibleErrors)
		{
		}
		
		/// <summary>
		/// These statics must stay above allPossibleErrors: static initializers run in textual
		/// order, so moving the list earlier would fill it with nulls.
		/// </summary>
		private static readonly ResponseError ChildNotAssociatedWithParent = new ResponseError (CHILD_NOT_ASSOCIATED_WITH_PARENT, CHILD_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);
		private static readonly ResponseError ChildNotFound = new ResponseError (CHILD_NOT_FOUND, CHILD_NOT_FOUND_MESSAGE);
		private static readonly ResponseError TryingToDeleteParentAccount = new ResponseError (TRYING_TO_DELETE_PARENT_ACCOUNT, TRYING_TO_DELETE_PARENT_ACCOUNT_MESSAGE);
		private static readonly ResponseError StudentNotLinkedToTeacher = new ResponseError (STUDENT_NOT_LINKED_TO_TEACHER, STUDENT_NOT_LINKED_TO_TEACHER_MESSAGE);
		private static readonly ResponseError StudentAccountUsedByStudent = new ResponseError (STUDENT_ACCOUNT_USED_BY_STUDENT, STUDENT_ACCOUNT_USED_BY_STUDENT_MESSAGE);
		private static readonly ResponseError StudentAccountUsedByParent = new ResponseError (STUDENT_ACCOUNT_USED_BY_PARENT, STUDENT_ACCOUNT_USED_BY_PARENT_MESSAGE);
		private static readonly ResponseError ChildAlreadyDeleted = new ResponseError (CHILD_ALREADY_DELETED, CHILD_ALREADY_DELETED_MESSAGE);


		
		private static List<ResponseError> allPossibleErrors = new List<ResponseError> () {

			ChildNotAssociatedWithParent,ChildNotFound,TryingToDeleteParentAccount,StudentNotLinkedToTeacher,StudentAccountUsedByStudent,StudentAccountUsedByParent,ChildAlreadyDeleted
	
		};
		
		protected override List<ResponseError> GenerateAllPossibleResponseErrors ()
		{
			return allPossibleErrors;
		}
		
		
		
		/// <summary>
		/// Returns at most one entry: the matching static for a known code, an undocumented error
		/// for any other code, or nothing for null. For example, code 110113 gives
		/// [ChildAlreadyDeleted].
		/// </summary>
		protected override  List<ResponseError>  GenerateResponseErrors (ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError> ();
			if (code != null) {
				// The case labels work because the codes are const ints. A new code needs a
				// constant, a message, a static, a list entry and a case here.
				switch (code.m_code) {
				case CHILD_NOT_ASSOCIATED_WITH_PARENT:
					responseErrors.Add (ChildNotAssociatedWithParent);
					break;
				case CHILD_NOT_FOUND:
					responseErrors.Add (ChildNotFound);
					break;
				case TRYING_TO_DELETE_PARENT_ACCOUNT:
					responseErrors.Add (TryingToDeleteParentAccount);
					break;
				case STUDENT_NOT_LINKED_TO_TEACHER:
					responseErrors.Add (StudentNotLinkedToTeacher);
					break;
				case STUDENT_ACCOUNT_USED_BY_STUDENT:
					responseErrors.Add (StudentAccountUsedByStudent);
					break;
				case STUDENT_ACCOUNT_USED_BY_PARENT:
					responseErrors.Add (StudentAccountUsedByParent);
					break;
				case CHILD_ALREADY_DELETED:
					responseErrors.Add (ChildAlreadyDeleted);
					break;
				default:
					responseErrors.Add (ResponseError.UndocumentedError (code.m_code));
					break;
				}
			} else {
				// A null code is logged and the empty list is returned.
				UnityEngine.Debug.LogError ("ErrorCode is null.");
			}
			return responseErrors;
		}
	}
}
