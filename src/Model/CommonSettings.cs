/*
 * Keeps device-wide settings in one lazily created instance backed by the "Settings" preference
 * slot, apart from the per-member slots that Player opens. Getters read keys with defaults.
 * SetLocale, SetDeviceLocale and SetSlot save at once, while SetId and SetLikedInFacebook leave
 * saving to a later Save call.
 */
using UnityEngine;

namespace Model {
	public class CommonSettings {
		static CommonSettings instance;
		protected Preferences commonPrefs;

		public CommonSettings()
		{
			commonPrefs = Preferences.GetSlot("Settings");
		}
		
		/// <summary>
		/// The instance is created on first access, and every later access returns that same
		/// object.
		/// </summary>
		public static CommonSettings Get
		{
			get {
				if (instance == null)
				{
					instance = new CommonSettings();
				}
				return instance;
			}
		}
		
		public Preferences GetPrefs()
		{
			return commonPrefs;
		}
		
		public void Save()
		{
			commonPrefs.Save();
		}
		
		public Preferences GetNode(string node)
		{
			return commonPrefs.GetNode(node);
		}
		
		public string GetId()
		{
			return commonPrefs.GetString("Id");
		}
		
		public void SetId(string id)
		{
			commonPrefs.SetString("Id", id);
		}
		
		public string GetLocale()
		{
			return commonPrefs.GetString("locale", string.Empty);
		}

		public void SetLocale(string locale)
		{
			commonPrefs.SetString("locale", locale);
			commonPrefs.Save();
		}
		
		public string GetDeviceLocale()
		{
			return commonPrefs.GetString("device_locale", string.Empty);
		}
		
		public void SetDeviceLocale(string locale)
		{
			commonPrefs.SetString("device_locale", locale);
			commonPrefs.Save();
		}

		
		public void SetUnfinishedTransaction(bool b)
		{
		}
		
		
		public bool HasUnfinishedTransactions()
		{
			return false;
		}
		
		public bool IsLikedInFacebook()
		{
			return commonPrefs.GetBool("LikedInFacebook");
		}
		
		public void SetLikedInFacebook()
		{
			commonPrefs.SetBool("LikedInFacebook", true);
		}
		
		/// <summary>
		/// Builds a new Player over that slot's preferences on each call and does not keep or reuse
		/// it.
		/// </summary>
		public Player GetProfile(int slot)
		{
			return new Player(slot);
		}
		
		public int GetSlot()
		{
			// Reads 0 when no slot has been stored yet.
			return commonPrefs.GetInt("Slot", 0);
		}
		
		public void SetSlot(int slot)
		{
			commonPrefs.SetInt("Slot", slot);
			commonPrefs.Save();
		}

	}
}
