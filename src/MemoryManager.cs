using UnityEngine;

public static class MemoryManager
{
	/// <summary>
	/// System memory, in megabytes, up to which a device counts as low on memory.
	/// </summary>
	const int lowMemorySize = 512;

	public static bool isLowMemoryDevice()
	{
		return SystemInfo.systemMemorySize <= lowMemorySize;
	}
}
