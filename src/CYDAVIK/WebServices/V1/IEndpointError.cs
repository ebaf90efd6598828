/*
 * Gives read-only lists of an endpoint's current response errors and of every possible one.
 */
using System.Collections.ObjectModel;

namespace CYDAVIK.WebServices.V1
{
    public interface IEndpointError
    {
        ReadOnlyCollection<ResponseError> ResponseErrors();
        ReadOnlyCollection<ResponseError> AllPossibleResponseErrors();
    }
}
