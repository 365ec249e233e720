/*
 * Unity component that, when Start runs, picks an advertising implementation for the running
 * platform and asks it to initialise its common services.
 */
using UnityEngine;

public class Advertisement : MonoBehaviour
{
  private IAdvertisement implementation;

  private IAdvertisement MakeWrapper()
  {
    if (Application.platform == RuntimePlatform.IPhonePlayer)
      return new AdvertisementIOS();
    if (Application.platform == RuntimePlatform.OSXEditor)
      return new AdvertisementUnity();
    if (Application.platform == RuntimePlatform.Android)
      return new AdvertisementAndroid();
    // iPhone, macOS editor and Android are the only platforms matched; any other platform logs
    // this error and gets null.
    Debug.LogError("[Advertisement] has not implementation for current platform!");
    return null;
  }

  private void Start()
  {
    this.implementation = this.MakeWrapper();
    // Null means the platform has no implementation, so initialisation is skipped.
    if (this.implementation != null)
      this.implementation.InitCommonServices();
  }
}
