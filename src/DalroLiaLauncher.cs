using UnityEngine;

/// <summary>
/// Launcher singleton: the server domains ("host:port") the game can connect to, the one it
/// connects to, the member number picked at launch, and the web boards.
/// </summary>
public class DalroLiaLauncher : MonoBehaviour
{
	// Every domain points at this machine; the start and the tests set CONNECT_DOMAIN to the port
	// their server listens on.
	public static string REAL_DOMAIN = "localhost:10006";
	public static string DEBUG_DOMAIN = "localhost:10006";
	public static string TEST_DOMAIN = "localhost:10006";
	public static string CONNECT_DOMAIN = REAL_DOMAIN;

	static DalroLiaLauncher _Instance;
	public static DalroLiaLauncher Get { get { return _Instance; } }

	public string memberNo;

	void Awake()
	{
		DontDestroyOnLoad(this);
		_Instance = this;
	}

	/// <summary>
	/// Opens the page of a board (terms, notice) in the browser; board and id name it on the
	/// launcher's side, url is where it lives.
	/// </summary>
	public static void ShowBoardWithId(string board, string id, string url)
	{
		Debug.Log("[DalroLiaLauncher] Board " + board + " " + id);
		Application.OpenURL(url);
	}
}
