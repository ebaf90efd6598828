// Stand-in for Unity Test Tools' IntegrationTest (a Unity testing asset, global class), written from the app's calls
// in the two AppSession validation test components: Assert(bool), Pass(), Fail(). They are not a test runner here:
// each result is logged and kept (Passed, Failed, FailedAsserts) so a host or test can read it.
using UnityEngine;

public static class IntegrationTest
{
	public static bool Passed { get; private set; }

	public static bool Failed { get; private set; }

	public static int FailedAsserts { get; private set; }

	public static void Assert(bool condition)
	{
		if (!condition)
		{
			FailedAsserts++;
			Debug.LogError("IntegrationTest: assertion failed.");
		}
	}

	public static void Pass()
	{
		Passed = true;
		Debug.Log("IntegrationTest: pass.");
	}

	public static void Fail()
	{
		Failed = true;
		Debug.LogError("IntegrationTest: fail.");
	}
}
