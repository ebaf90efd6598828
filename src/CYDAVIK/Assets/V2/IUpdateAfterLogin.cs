/*
 * Components that fetch resources in steps: ComponentUpdater asks each one to prepare, reads how
 * many elements it will update and then waits for each element in turn, once after the server
 * init and once after login.
 */
using System.Collections;

namespace CYDAVIK.Assets.V2
{
	public interface IUpdateAfterLogin
	{
		IEnumerator PrepareUpdateAfterLogin();

		int GetUpdatedElementAfterLoginCount();

		IEnumerator WaitForResourcesUpdateAfterLogin(int resIndex);
	}

	public interface IUpdateAfterServerInit
	{
		IEnumerator PrepareUpdateAfterServerInit();

		int GetUpdatedElementAfterServerInitCount();

		IEnumerator WaitForResourcesUpdateAfterServerInit(int resIndex);
	}
}
