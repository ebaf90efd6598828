/*
 * Models the errors an endpoint can report: a subclass turns an ErrorCode into the list of
 * matching ResponseError values, and a second list holds every error that endpoint may return.
 * Both lists are exposed read-only and written out in ToString. ResponseError pairs a numeric code
 * with a message, and SharedEndpointErrorResponseErrors holds the non-200 error used across
 * endpoints.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace CYDAVIK.WebServices.V1 {

  public abstract class EndpointError : IEndpointError {

    protected readonly List<ResponseError> responseErrors;

    protected readonly List<ResponseError> allPossibleResponseErrors;

    protected abstract List<ResponseError> GenerateAllPossibleResponseErrors();

    protected abstract List<ResponseError> GenerateResponseErrors( ErrorCode code );

    /// <summary>
    /// GenerateResponseErrors runs inside the base constructor, before the subclass constructor
    /// body, so an override cannot depend on fields that body sets.
    /// </summary>
    protected EndpointError( ErrorCode code, List<ResponseError> allPossibleResponseErrors ) {
      responseErrors = GenerateResponseErrors(code);
      this.allPossibleResponseErrors = allPossibleResponseErrors;
    }

    /// <summary>
    /// The read-only wrapper stops callers from changing the list, but it still shows any change
    /// the subclass makes later.
    /// </summary>
    public virtual ReadOnlyCollection<ResponseError> ResponseErrors() {
      return responseErrors.AsReadOnly();
    }

    public virtual ReadOnlyCollection<ResponseError> AllPossibleResponseErrors() {
      return allPossibleResponseErrors.AsReadOnly();
    }

    public override string ToString() {
      System.Text.StringBuilder veryDescriptiveVariableDeclarationToThrow = new System.Text.StringBuilder();
      System.Text.StringBuilder
          aVeryDescriptiveVariableDeclarationToThrow = new System.Text.StringBuilder();

      // Each error is written on its own line under its heading, so an empty list leaves the
      // heading alone.
      foreach( ResponseError r in responseErrors ) {
        veryDescriptiveVariableDeclarationToThrow.Append("\n");
        veryDescriptiveVariableDeclarationToThrow.Append(r.ToString());
      }

      foreach( ResponseError r in allPossibleResponseErrors ) {
        aVeryDescriptiveVariableDeclarationToThrow.Append("\n");
        aVeryDescriptiveVariableDeclarationToThrow.Append(r.ToString());
      }

      return string.Format("\n[EndpointError] responseErrors:{0}\n[EndpointError] allPossibleResponseErrors:{1}",
                           veryDescriptiveVariableDeclarationToThrow.ToString(),
                           aVeryDescriptiveVariableDeclarationToThrow.ToString()
      );
    }

  }

  public struct ResponseError {

    public readonly int errorCode;

    public readonly string errorMessage;

    public ResponseError( int errorCode, string errorMessage ) {
      this.errorCode = errorCode;
      this.errorMessage = errorMessage;
    }

    /// <summary>
    /// Any code missing from an endpoint's known errors can still be reported, with this generic
    /// message.
    /// </summary>
    public static ResponseError UndocumentedError( int errorCode ) {
      return new ResponseError(errorCode, "Undocumented error code encountered.");
    }

    public override string ToString() {
      return string.Format("[ResponseError] errorCode:{0}, errorMessage:{1}", errorCode, errorMessage);
    }

  }

  public static class SharedEndpointErrorResponseErrors {

    public const int REQUEST_DID_NOT_RECEIVE_200_RESPONSE = 110114;
    public const string REQUEST_DID_NOT_RECEIVE_200_RESPONSE_MESSAGE = "The http request did not receive a 200 response.";

    /// <summary>
    /// Built once from the constants above, so comparing errorCode with
    /// REQUEST_DID_NOT_RECEIVE_200_RESPONSE finds this error.
    /// </summary>
    public static readonly ResponseError RequestDidNotReceive200Response = new ResponseError(REQUEST_DID_NOT_RECEIVE_200_RESPONSE, REQUEST_DID_NOT_RECEIVE_200_RESPONSE_MESSAGE);

  }

}
