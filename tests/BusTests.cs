using System;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ThrowingListener : MonoBehaviour, ISynapseListener<NativeBackButtonPressedSC>
	{
		public void HandleSC(NativeBackButtonPressedSC command)
		{
			throw new InvalidOperationException("handler fails");
		}
	}

	public class BusTests
	{
		[Fact]
		public void DeliveryGoesByRuntimeTypeSkipsDisabledListenersAndSurvivesAFailingHandler()
		{
			App.Start();
			new GameObject("Thrower").AddComponent<ThrowingListener>();
			var seen = App.Record<NativeBackButtonPressedSC>();
			SynapseCommand command = new NativeBackButtonPressedSC();
			Transmitter.instance.SendCommandToDynamicListeners(command);
			Assert.Single(seen);

			UnityEngine.Object.FindObjectOfType<Recorder<NativeBackButtonPressedSC>>().enabled = false;
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
			Assert.Single(seen);
		}

		[Fact]
		public void AReversibleCommandIsHandedToTheBackStackAfterDelivery()
		{
			App.Start();
			var wrapped = App.Record<HandleReversableCommandSC>();
			var command = new LoadSceneSC("ToyStore");
			Transmitter.instance.Send(command);
			Assert.Same(command, Assert.Single(wrapped).reversableCommand);
		}
	}
}
