/*
 * Checks that switching to no environment gives the local one, with a loopback API host and a CDN
 * host ending in '/', and that a new AppConfig reads back a set value after
 * PlayerPrefs.ForgetCache.
 */
using Belrador.System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ConfigTests
	{
		[Fact]
		public void ServerInfoTakesItsHostsFromOverrides()
		{
			ServerInfo.ClearJsonCache();
			ServerInfo.SwitchEnv(null);
			Assert.Equal("local", ServerInfo.EnvName);
			Assert.StartsWith("http://127.0.0.1:", ServerInfo.APIHost);
			Assert.EndsWith("/", ServerInfo.CDNHost);
		}

		[Fact]
		public void AppConfigValueIsReadBackAfterAReload()
		{
			AppConfig<int> config = new AppConfig<int>("Test.Counter", 3);
			Assert.Equal(3, config.Value);
			config.Value = 7;
			PlayerPrefs.ForgetCache();
			Assert.Equal(7, new AppConfig<int>("Test.Counter", 3).Value);
		}
	}
}
