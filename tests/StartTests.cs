using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartBringsUpTheServicesAndLoadsTheSplashAfterOneFrame()
		{
			App.Start(0);
			GameObject root = GameObject.Find("RequiredComponents");
			Type[] required = typeof(RequiredComponents).GetCustomAttributes(typeof(RequireComponent), false)
				.Cast<RequireComponent>().Select(r => r.m_Type0).ToArray();
			Assert.Equal(37, required.Length);
			Assert.All(required, t => Assert.NotNull(root.GetComponent(t)));

			var loads = App.Record<LoadSceneSC>();
			Player.Frame();
			Assert.Equal("InitBeforeLoginSplashPage", Assert.Single(loads).m_scene);
			Player.Frames(5);
			Assert.Equal("InitBeforeLoginSplashPage", App.ActiveScene());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.AppInit.SplashPageController>());
		}
	}
}
