/*
 * Runs the receipt queue path once at Start. It empties the receipt node in the player's personal
 * settings, adds a fixed receipt string to a new ReceiptQueue and calls Fetch. It then logs the
 * integer stored under "Size" in that same node. The steps run in this order, so the logged value
 * is read only after the node was cleared and Fetch was called.
 */
using UnityEngine;
using System.Security.Cryptography;

public class TestServerShop : MonoBehaviour {
	
	/// <summary>
	/// In this verbatim string each doubled quote stands for one quote character. The text is
	/// therefore a braced list of quoted key = value pairs, each ending in a semicolon.
	/// </summary>
	private string receipt = @"{
	""signature"" = ""Ahy+gpiHn3yUK/BdqGW7QEkF7zLQ18PCiYjOhjNunl2fjY0Xh8vYtEROdXsewJgRwxb1BnxWRSxQAsNPqlSxd4qGDsMA575WkTjgRa1dpk3hab1CWYeuHhD1gHnACTyQau1Cg5MwyhcOpVuOOG1wRVc6iAw+/ADZx3rjtcghCZt6AAADVzCCA1MwggI7oAMCAQICCGUUkU3ZWAS1MA0GCSqGSIb3DQEBBQUAMH8xCzAJBgNVBAYTAlVTMRMwEQYDVQQKDApBcHBsZSBJbmMuMSYwJAYDVQQLDB1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEzMDEGA1UEAwwqQXBwbGUgaVR1bmVzIFN0b3JlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MB4XDTA5MDYxNTIyMDU1NloXDTE0MDYxNDIyMDU1NlowZDEjMCEGA1UEAwwaUHVyY2hhc2VSZWNlaXB0Q2VydGlmaWNhdGUxGzAZBgNVBAsMEkFwcGxlIGlUdW5lcyBTdG9yZTETMBEGA1UECgwKQXBwbGUgSW5jLjELMAkGA1UEBhMCVVMwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAMrRjF2ct4IrSdiTChaI0g8pwv/cmHs8p/RwV/rt/91XKVhNl4XIBimKjQQNfgHsDs6yju++DrKJE7uKsphMddKYfFE5rGXsAdBEjBwRIxexTevx3HLEFGAt1moKx509dhxtiIdDgJv2YaVs49B0uJvNdy6SMqNNLHsDLzDS9oZHAgMBAAGjcjBwMAwGA1UdEwEB/wQCMAAwHwYDVR0jBBgwFoAUNh3o4p2C0gEYtTJrDtdDC5FYQzowDgYDVR0PAQH/BAQDAgeAMB0GA1UdDgQWBBSpg4PyGUjFPhJXCBTMzaN+mV8k9TAQBgoqhkiG92NkBgUBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEAEaSbPjtmN4C/IB3QEpK32RxacCDXdVXAeVReS5FaZxc+t88pQP93BiAxvdW/3eTSMGY5FbeAYL3etqP5gm8wrFojX0ikyVRStQ+/AQ0KEjtqB07kLs9QUe8czR8UGfdM1EumV/UgvDd4NwNYxLQMg4WTQfgkQQVy8GXZwVHgbE/UC6Y7053pGXBk51NPM3woxhd3gSRLvXj+loHsStcTEqe9pBDpmG5+sk4tw+GK3GMeEN5/+e1QT9np/Kl1nj+aBw7C0xsy0bFnaAd1cSS6xdory/CUvM6gtKsmnOOdqTesbp0bs8sn6Wqs0C9dgcxRHuOMZ2tm8npLUm7argOSzQ=="";
	""purchase-info"" = ""ewoJIm9yaWdpbmFsLXB1cmNoYXNlLWRhdGUtcHN0IiA9ICIyMDEyLTA2LTI2IDA0OjQ3OjI5IEFtZXJpY2EvTG9zX0FuZ2VsZXMiOwoJIm9yaWdpbmFsLXRyYW5zYWN0aW9uLWlkIiA9ICIxMDAwMDAwMDUxODEwMjAzIjsKCSJidnJzIiA9ICIxLjUiOwoJInRyYW5zYWN0aW9uLWlkIiA9ICIxMDAwMDAwMDUxODEwMjAzIjsKCSJxdWFudGl0eSIgPSAiMSI7Cgkib3JpZ2luYWwtcHVyY2hhc2UtZGF0ZS1tcyIgPSAiMTM0MDcxMTI0OTU4NSI7CgkicHJvZHVjdC1pZCIgPSAiY29tLkFsYXdhci5TaGFrZVNwZWFycy5Hb2xkUGFja01lZGl1bTEiOwoJIml0ZW0taWQiID0gIjUzOTg5NDA5MiI7CgkiYmlkIiA9ICJjb20ud2FrZXVwc3R1ZGlvcy50ZXN0LlNoYWtlU3BlYXJzIjsKCSJwdXJjaGFzZS1kYXRlLW1zIiA9ICIxMzQwNzExMjQ5NTg1IjsKCSJwdXJjaGFzZS1kYXRlIiA9ICIyMDEyLTA2LTI2IDExOjQ3OjI5IEV0Yy9HTVQiOwoJInB1cmNoYXNlLWRhdGUtcHN0IiA9ICIyMDEyLTA2LTI2IDA0OjQ3OjI5IEFtZXJpY2EvTG9zX0FuZ2VsZXMiOwoJIm9yaWdpbmFsLXB1cmNoYXNlLWRhdGUiID0gIjIwMTItMDYtMjYgMTE6NDc6MjkgRXRjL0dNVCI7Cn0="";
	""environment"" = ""Sandbox"";
	""pod"" = ""100"";
	""signing-status"" = ""0"";
	}";
	
	private void Start()
	{
		Debug.Log("[TestServerShop] Start");
		
		// The receipt node is taken from the player's personal settings, and the same object is
		// read again for the log at the end.
		Model.Player player = CD.player.personalSettings;
		player.GetReceiptNode().Clear();
		
		// A new queue is built on each Start, so the queue holds only this one receipt when Fetch
		// is called.
		ReceiptQueue queue = new ReceiptQueue();
		queue.Add(receipt);
		
		Debug.Log("Sending request");
		queue.Fetch();
		
		// GetInt reads the "Size" entry of the same node that was cleared above.
		Debug.Log(player.GetReceiptNode().GetInt("Size"));	        
	}
}
