/*
 * Declares subscribing and unsubscribing typed listeners for UIEvent subtypes and triggering an
 * event instance.
 */
using System;

namespace LANMERIA.Events
{
    internal interface IEventManager
    {
        void Subscribe<T>(Action<T> listener) where T : UIEvent;
        void Unsubscribe<T>(Action<T> listener) where T : UIEvent;
        void TriggerEvent(UIEvent eventInstance);
    }
}
