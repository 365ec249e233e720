using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void MonoBehaviourIsThere()
	{
		Assert.NotNull(typeof(MonoBehaviour));
	}
}
