/*
 * Defines services that can be started and stopped and report whether they are running, plus two
 * base classes that only track a running flag. RunnableServiceManager keeps its managed set equal
 * to the services it was last given: it stops and forgets services that were dropped and starts
 * new ones that are not running.
 */
using System.Collections.Generic;
using SLinq;

namespace Sticky.Utils.Services
{
    public interface IRunnableService : IService
    {
        bool IsRunning { get; }
        void Start();
        void Stop();
    }

    public abstract class BasicRunnableService : IRunnableService
    {
        bool running = false;
        public bool IsRunning { get { return running; } }

        public virtual void Start()
        {
            running = true;
        }

        public virtual void Stop()
        {
            running = false;
        }
    }

    public abstract class BasicService : IRunnableService
    {
        bool running;
        public bool IsRunning { get { return running; } }

        public virtual void Start()
        {
            running = true;
        }

        public virtual void Stop()
        {
            running = false;
        }
    }

    public class RunnableServiceManager
    {
        /// <summary>
        /// This runs when the manager is garbage collected and stops every service it still
        /// manages.
        /// </summary>
        ~RunnableServiceManager()
        {
            foreach (var service in managedServices)
                service.Stop();
        }

        /// <summary>
        /// Holds the services passed in by the last UpdateServices call, with null entries left
        /// out.
        /// </summary>
        HashSet<IRunnableService> managedServices = new HashSet<IRunnableService>();

        public RunnableServiceManager()
        {
        }

        /// <summary>
        /// For example, calling this with A and B and then with B and C stops A, leaves B running,
        /// and starts C if it is not already running.
        /// </summary>
        public void UpdateServices(IEnumerable<IRunnableService> servicesToRun)
        {
            if (servicesToRun == null)
                throw new System.ArgumentNullException("servicesToRun cannot be null");

            // Stop any service that is running but hasn't been given to us.
            foreach (var service in managedServices)
                if (service != null && !servicesToRun.Contains(service))
                    service.Stop();

            // Removes any service from managedServices that hasn't been given to us.
            managedServices.RemoveWhere(service => { return !servicesToRun.Contains(service); });

            foreach (var service in servicesToRun)
            {
                // Null entries are skipped, so they are never started or added to the managed set.
                if (service == null)
                    continue;

                // A service that is already running is left alone rather than restarted.
                if (!service.IsRunning)
                    service.Start();

                managedServices.Add(service);
            }
        }
    }
}
