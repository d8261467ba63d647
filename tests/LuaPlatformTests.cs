using System;
using UnityEngine;
using Xunit;

// Platform SDK wrappers, DataEye analytics and the Lua layer as the game joins them: the SDK and
// DataEye stand-ins record every call in SdkCalls.Log (nothing signs in, nothing is paid).
[Collection("UnityPlayer")]
public partial class LuaPlatformTests : IDisposable
{
	public LuaPlatformTests()
	{
		UnityPlayer.Reset();
		SdkCalls.Log.Clear();
	}

	public void Dispose()
	{
		Application.platform = RuntimePlatform.LinuxPlayer;
		ChannelConfig1.ReadChannelConfig();
		ForgetSdk();
		UnityPlayer.Reset();
	}

	// DataEye runs only on Android: before its init there every report is dropped; after it the
	// reports reach the agent under the channel given.
	[Fact]
	public void Analytics_ReportsReachDataEyeOnlyOnceInitOnAndroid()
	{
		DCAgentWrapper.init("test_channel");
		DCAgentWrapper.levelsBegin("101");
		Assert.Empty(SdkCalls.Log);

		Application.platform = RuntimePlatform.Android;
		DCAgentWrapper.init("test_channel");
		DCAgentWrapper.levelsBegin("101");
		DCAgentWrapper.consumeItem("2001", "3", 1, "package use");

		Assert.Equal(new[]
		{
			"DCAgent.initWithAppIdAndChannelId(" + DCAgentWrapper.AppId + ", test_channel)",
			"DCLevels.begin(101)",
			"DCItem.consume(2001, 3, 1, package use)",
		}, SdkCalls.Log.ToArray());
	}
}
