/*
 * Builds a TimedEventService from services fetched through the service locator. It takes locally
 * stored timestamps from the "timedEvents" data packet and loads two JSON configs. Each entry in
 * the second config's "data" array becomes an event record with type, start, end and reset fields,
 * and is appended after the first config's events. The merged list replaces the first config's
 * "data" before everything is passed to the service constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Config;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.Dailies;

namespace Sticky.Utils
{
    public class TimedEventServiceFactory : IServiceFactory<TimedEventService>
    {
        public TimedEventServiceFactory()
        {
        }

        public TimedEventService Construct(IServiceLocator serviceLocator)
        {
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket dataPacket = localDataManager.GetDataPacket("timedEvents", true);
            IDataContainer localTimestampsDataContainer = dataPacket.GetDataContainer("timestamps", new DataContainer());

            ConfigDataManager configDataManager = serviceLocator.Get<ConfigDataManager>();

            string jsonString = configDataManager.GetJSONStringForFileName("DailyTimingSettingsTEMPLATE.json.json");
            IDataContainer remoteConfigDataContainer = DataContainerJSONSerializer.Deserialize(jsonString);
            // The array is copied into a List so that tour entries can be appended to it below.
            List<DataContainer> events = new List<DataContainer>((IEnumerable<DataContainer>)remoteConfigDataContainer.GetDataContainerArray("data", new DataContainer[0]));
            string jsonStringBU = configDataManager.GetJSONStringForFileName("BandTourSettingsTEMPLATE.json");
            IDataContainer remoteConfigDataContainerBU = DataContainerJSONSerializer.Deserialize(jsonStringBU);
            IDataContainer[] events2 = remoteConfigDataContainerBU.GetDataContainerArray("data", new DataContainer[0]);
            // Each tour's "id" is stored as the event's "type", and its start and end strings are
            // copied unchanged.
            foreach (IDataContainer worldTour in events2)
            {
                DataContainer newDataContainer = new DataContainer();
                newDataContainer.Set("type", worldTour.GetString("id", string.Empty));
                newDataContainer.Set("startDateTime", worldTour.GetString("startDateTime", string.Empty));
                newDataContainer.Set("endDateTime", worldTour.GetString("endDateTime", string.Empty));
                // Every tour gets the same fixed midnight reset time and a zero-second reset
                // interval, both stored as strings.
                newDataContainer.Set("resetsAtTime", "00:00");
                newDataContainer.Set("resetsAfterSeconds", "0");

                events.Add(newDataContainer);
            }

            // Overwrites the first config's "data" so the service sees daily events and tours in
            // one array, with the daily entries first.
            remoteConfigDataContainer.Set("data", events.ToArray());


            PingServer pingServer = serviceLocator.Get<PingServer>();
            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();

            // The timestamps container is taken from the same packet that is passed here, so both
            // refer to the same locally stored data.
            return new TimedEventService(dataPacket, localTimestampsDataContainer, remoteConfigDataContainer, localDataManager, pingServer, coroutineService);
        }
    }
}
