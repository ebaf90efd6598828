// Test helper: boots the app in-process from ApplicationEntryPoint the way host/ does (through its Driver),
// and listens on the bus for the commands a test wants to see.
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class App
	{
		/// <summary>Starts the app afresh (clean stored data, unless keepData: a second start on the same device) and
		/// runs its first frames; paid sets the server stand-in's account paid (the seed's is unpaid) before any request.</summary>
		public static Driver Start(int frames = 3, bool keepData = false, bool paid = false)
		{
			if (!keepData)
			{
				Player.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cydavik-tests", Guid.NewGuid().ToString("N"));
				PlayerPrefs.DeleteAll();
			}
			Driver driver = new Driver(Console.Out);
			driver.Start();
			Driver.Server.State.Paid = paid;
			Player.Frames(frames);
			return driver;
		}

		/// <summary>Runs frames until cond() holds; when the frames run out before the server stand-in has answered
		/// (a loaded machine), goes on a few seconds more in real time.</summary>
		public static bool Eventually(Func<bool> cond, int frames)
		{
			if (Player.RunUntil(cond, frames))
			{
				return true;
			}
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < 10)
			{
				if (cond())
				{
					return true;
				}
				Player.Frame();
				System.Threading.Thread.Sleep(2);
			}
			return false;
		}

		/// <summary>A fresh start with the account set paid, then through the non-member home page and the login form with the
		/// seed parent account to the student homepage; beforeTheTap runs on the filled form (this start's server stand-in is up).</summary>
		public static void LogIn(Action beforeTheTap = null)
		{
			Start(3, paid: true);
			Assert.True(Eventually(() => ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
			SubmitLogin("parent@example.com", "garden42", beforeTheTap);
			Assert.True(Eventually(AtHome, 900), "no student homepage after the login");
		}

		/// <summary>From the non-member home page to the login form, then types the two fields and taps login.</summary>
		public static void SubmitLogin(string email, string password, Action beforeTheTap = null)
		{
			new Driver(Console.Out).Execute("click Go to login Server Ok");
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginButton") != null, 200), "no login form");
			Player.Frames(20);
			Driver.Type(Driver.Find("InputFieldEmail"), email);
			Driver.Type(Driver.Find("InputFieldPassword"), password);
			beforeTheTap?.Invoke();
			Driver.Click(Driver.Find("LoginButton"));
		}

		/// <summary>Runs run while the server stand-in has lost its logins (as when a session lapses), so that it refuses each
		/// call that needs one with INVALID_INPUT; the logins are back after.</summary>
		public static void WithoutServerSessions(Action run)
		{
			StandIn.Server.ServerState state = Driver.Server.State;
			Dictionary<string, StandIn.Server.Session> sessions;
			lock (state.Lock)
			{
				sessions = new Dictionary<string, StandIn.Server.Session>(state.Sessions);
				state.Sessions.Clear();
			}
			try
			{
				run();
			}
			finally
			{
				lock (state.Lock)
				{
					foreach (KeyValuePair<string, StandIn.Server.Session> session in sessions)
					{
						state.Sessions[session.Key] = session.Value;
					}
				}
			}
		}

		/// <summary>How many exceptions the app logs while run runs.</summary>
		public static int Exceptions(Action run)
		{
			int errors = 0;
			Application.LogCallback count = (text, trace, type) => { if (type == LogType.Exception) errors++; };
			Application.logMessageReceived += count;
			try
			{
				run();
			}
			finally
			{
				Application.logMessageReceived -= count;
			}
			return errors;
		}

		/// <summary>Records every command of type T sent on the bus from now on.</summary>
		public static List<T> Record<T>() where T : SynapseCommand
		{
			GameObject go = new GameObject("Recorder." + typeof(T).Name);
			UnityEngine.Object.DontDestroyOnLoad(go);
			return go.AddComponent<Recorder<T>>().seen;
		}

		/// <summary>True once a login's go-to scene, the student homepage, is up and no scene load is under way.</summary>
		public static bool AtHome()
		{
			CYDAVIK.Core.V1.Scenes.SceneLoader loader = CYDAVIK.Core.V1.Scenes.SceneLoader.instance;
			return loader != null && loader.currentSceneName == "StudentHomepageMain" && !loader.IsLoadingProcessActive;
		}

		public static string ActiveScene()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}
	}

	public class Recorder<T> : MonoBehaviour, ISynapseListener<T> where T : SynapseCommand
	{
		public readonly List<T> seen = new List<T>();

		public void HandleSC(T command)
		{
			seen.Add(command);
		}
	}
}
