/*
 * Stands in for the CMS host's event system: one event object per id, whose Raise calls every
 * handler of Raised in this process.
 */
using System;
using System.Collections.Concurrent;

namespace EPiServer.Events
{
    public class EventNotificationEventArgs : EventArgs
    {
        public EventNotificationEventArgs(Guid raiserId, object param)
        {
            RaiserId = raiserId;
            Param = param;
        }

        public Guid RaiserId { get; private set; }

        public object Param { get; private set; }
    }
}

namespace EPiServer.Events.Clients
{
    public class Event
    {
        private static readonly ConcurrentDictionary<Guid, Event> Events = new ConcurrentDictionary<Guid, Event>();

        public event EventHandler<EventNotificationEventArgs> Raised;

        /// <summary>
        /// The one event object for this id.
        /// </summary>
        public static Event Get(Guid eventId)
        {
            return Events.GetOrAdd(eventId, id => new Event());
        }

        public void Raise(Guid raiserId, object param)
        {
            var raised = Raised;
            if (raised != null)
                raised(this, new EventNotificationEventArgs(raiserId, param));
        }
    }
}
