/*
 * Requires every endpoint input to serialize itself into a JSON string.
 */
namespace CYDAVIK.WebServices.V1
{
    public interface IEndpointInput
    {
        string ToJsonString();
    }
}
