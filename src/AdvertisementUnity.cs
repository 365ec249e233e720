/*
 * Implementation chosen in the macOS editor; initialising it does nothing.
 */
using UnityEngine;

public class AdvertisementUnity : IAdvertisement
{
  public void InitCommonServices()
  {
  }
}
