/*
 * Holds two public fields that pair a user data model with a resource enumeration payload.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.AppSession
{
  public class SessionData
  {
    public UserDataModel loginData;
    public ResourceEnumerateDataPayload resourceData;
  }
}
