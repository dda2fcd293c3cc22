/*
 * Opens the daily and timed events of the remote config (rows of type, startDateTime, endDateTime,
 * resetsAtTime, resetsAfterSeconds) on the server's clock: every successful PingServer ping sets it,
 * and it runs on with real time in between; before the first one no event opens. An event can open
 * only between its start and its end, and it opens again once its reset has come since it last
 * opened: resetsAfterSeconds later or, when that is 0, at the next resetsAtTime (UTC). The moment an
 * event opened is kept, in Unix seconds under its type, in the local timestamps of the save packet
 * (0 or none: never, so it opens at once).
 */
using System;
using System.Collections;
using System.Globalization;
using Sticky.Utils.Data;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Dailies
{
	public class TimedEventService : IService
	{
		private const double SECONDS_PER_DAY = 86400;

		private readonly DataPacket dataPacket;
		private readonly IDataContainer localTimestamps;
		private readonly IDataContainer remoteConfig;
		private readonly LocalDataManager localDataManager;
		private double? serverTimeAtStartup;

		public TimedEventService(DataPacket dataPacket, IDataContainer localTimestamps, IDataContainer remoteConfig, LocalDataManager localDataManager, PingServer pingServer, CoroutineService coroutineService)
		{
			this.dataPacket = dataPacket;
			this.localTimestamps = localTimestamps;
			this.remoteConfig = remoteConfig;
			this.localDataManager = localDataManager;
			pingServer.PingCompletedEvent += OnPingCompleted;
			pingServer.Ping();
			coroutineService.StartCoroutine(OpenEventsRoutine(), this);
		}

		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();
		}

		private void OnPingCompleted(PingServer sender, bool success, double serverTime)
		{
			if (success)
			{
				serverTimeAtStartup = serverTime - Time.realtimeSinceStartup;
			}
		}

		private IEnumerator OpenEventsRoutine()
		{
			while (true)
			{
				if (serverTimeAtStartup.HasValue)
				{
					OpenEvents(serverTimeAtStartup.Value + Time.realtimeSinceStartup);
				}
				yield return null;
			}
		}

		private void OpenEvents(double now)
		{
			bool opened = false;
			foreach (IDataContainer timedEvent in remoteConfig.GetDataContainerArray("data", new DataContainer[0]))
			{
				string type = timedEvent.GetString("type", string.Empty);
				double last = Convert.ToDouble(localTimestamps.GetString(type, "0"), CultureInfo.InvariantCulture);
				double resetsAfterSeconds = Convert.ToDouble(timedEvent.GetString("resetsAfterSeconds", "0"), CultureInfo.InvariantCulture);
				double reset = resetsAfterSeconds > 0 ? last + resetsAfterSeconds : NextTimeOfDay(last, TimeSpan.Parse(timedEvent.GetString("resetsAtTime", "00:00"), CultureInfo.InvariantCulture));
				if (now >= reset && now >= UnixTime(timedEvent.GetString("startDateTime", string.Empty)) && now < UnixTime(timedEvent.GetString("endDateTime", string.Empty)))
				{
					localTimestamps.Set(type, now.ToString("R", CultureInfo.InvariantCulture));
					opened = true;
				}
			}
			if (opened)
			{
				dataPacket.Set("timestamps", (DataContainer)localTimestamps);
				localDataManager.Save(dataPacket);
			}
		}

		private static double NextTimeOfDay(double after, TimeSpan timeOfDay)
		{
			double time = System.Math.Floor(after / SECONDS_PER_DAY) * SECONDS_PER_DAY + timeOfDay.TotalSeconds;
			return time > after ? time : time + SECONDS_PER_DAY;
		}

		private static double UnixTime(string dateTime)
		{
			return DateTimeOffset.Parse(dateTime, CultureInfo.InvariantCulture).ToUnixTimeMilliseconds() / 1000.0;
		}
	}
}
