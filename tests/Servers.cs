using NUnit.Framework;
using StubServers;
using UnityEngine;

/// <summary>The stand-in servers for the whole test run, on a free port; the game's hosts point at them.</summary>
[SetUpFixture]
public class Servers
{
	public static StubServer Server;

	[OneTimeSetUp]
	public void Start()
	{
		Server = StubServer.Start();
		// The store lists the app at a newer version, which the first commit's store-version test reads.
		Server.PublishListing("com.example.wordapp", "1.2.3");
		WWW.HostsOverride = Server.HostsSetting;
	}

	[OneTimeTearDown]
	public void Stop()
	{
		Server.Dispose();
	}
}
