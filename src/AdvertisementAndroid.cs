/*
 * Android implementation of the advertisement interface; initialising it does nothing.
 */
using UnityEngine;

public class AdvertisementAndroid : IAdvertisement
{
  public void InitCommonServices()
  {
  }
}
