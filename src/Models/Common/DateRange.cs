/*
 * Plain holders for deserialized date data: a start and end pair, and a date string with its
 * timezone type and name.
 */
using System;

namespace Jetty_Mobile.Models.Common
{
	public class DateRange
	{
		public DateTime start { get; set; }

		public DateTime end { get; set; }

		public DateRange()
		{
		}
	}

	public class DateWithTimezone
	{
		public string date { get; set; }

		public int timezone_type { get; set; }

		public string timezone { get; set; }

		public DateWithTimezone()
		{
		}
	}
}
