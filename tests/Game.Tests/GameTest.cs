using UnityEngine;
using Xunit;

/// <summary>
/// Base of the test classes. The engine logs an exception thrown in a message, Invoke or coroutine
/// and goes on with the frame: a test fails when the game threw any (TestGame.Restart checks too,
/// before its reset clears them).
/// </summary>
public abstract class GameTest : System.IDisposable
{
	protected GameTest()
	{
		// Left by a test that failed already: not this test's.
		Host.Exceptions.Clear();
	}

	public void Dispose()
	{
		Assert.Empty(Host.Exceptions);
	}
}
