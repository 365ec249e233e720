/*
 * Contract for the platform wrappers: one method that initialises common services.
 */
using UnityEngine;

public interface IAdvertisement
{
  void InitCommonServices();
}
