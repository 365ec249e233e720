/*
 * Hands out, as a list, the notifications an implementer has already fetched.
 */
using System.Collections.Generic;

namespace Model
{
	public interface IGetNotifications
	{
		List<NotificationParams> GetFetchedNotifications();
	}
}
