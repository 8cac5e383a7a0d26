using LANMERIA.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANMERIA.Events
{
    /// <summary>
    /// Implements the UIEvent
    /// Parent of all UIEvent
    /// </summary>
    internal class UIEvent
    {
        /// <summary>
        /// The common base type for the event constraint in Subscribe and Unsubscribe.
        /// </summary>
        public UIEvent() 
        {

        }
    }
    /// <summary>
    /// Implements a count IGA event 
    /// This event tells the amount of IGA modified ( taken or payed )
    /// Necessary for view updates
    /// </summary>
    internal class IncreaseIGACounterEvent : UIEvent
    {
        /// <summary>
        /// Only settable through the constructor, so listeners cannot alter it.
        /// </summary>
        public int Number { get; private set; }
        public IncreaseIGACounterEvent(int number)
        {
            Number = number;
        }
    }
    /// <summary>
    /// Implement an event to notify that the IGA got imported or not
    /// Necessary for the IGA Token view updates
    /// </summary>
    internal class ImportedIGAEvent : UIEvent
    {
        /// <summary>
        /// Only settable through the constructor.
        /// </summary>
        public bool Imported { get; private set; }
        public ImportedIGAEvent(bool isImported)
        {
            Imported = isImported;
        }
    }

    /// <summary>
    /// An empty event used to solely notify (triggering) that views should update
    /// </summary>
    internal class RefreshIGACounter : UIEvent { }



    /// <summary>
    /// This class manages what events occur when IGA gets modified
    /// this events are necessary for view update 
    /// </summary>
    internal static class UIEventManager
    {

        /// <summary>
        /// Dictionary of a type and a delegate
        /// The type is the callback instance located that the UIEvent is triggerer
        /// the delegate is the actual event
        /// </summary>
        private static Dictionary<Type, Delegate> eventDictionary = new Dictionary<Type, Delegate>();

        /// <summary>
        /// Subscribes to a delegate and to the UI event manager
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listener"></param>
        internal static void Subscribe<T>(Action<T> listener) where T : UIEvent
        {
            // Get the type of the event (desired)
            Type eventType = typeof(T);


            // Check if the event is already in the dictionary
            if (eventDictionary.ContainsKey(eventType))
            {
                // Combine the existing delegate with the new listener
                eventDictionary[eventType] = (Action<T>)Delegate.Combine((Action<T>)eventDictionary[eventType], listener);
            }
            else
            {
                // Add a new entry for the event
                eventDictionary[eventType] = listener;
            }
        }

        /// <summary>
        /// Unsubscribe to an existing delegate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listener"></param>
        internal static void Unsubscribe<T>(Action<T> listener) where T : UIEvent
        {
            // Events are keyed by the static type T, so each event class has its own delegate
            // chain.
            Type eventType = typeof(T);

            if (eventDictionary.ContainsKey(eventType))
            {
                // Delegate.Remove returns null once the last listener is gone. That null triggers
                // the removal below, so the dictionary never keeps empty entries.
                eventDictionary[eventType] = Delegate.Remove((Action<T>)eventDictionary[eventType], listener);

                if (eventDictionary[eventType] == null)
                {
                    // No listeners left for this event type, remove it from the dictionary
                    eventDictionary.Remove(eventType);
                }
            }
            else
            {
                TALDERENUtils.PrintWarning($"Could not unsubscribe from event, it does not exist! {eventType}", null, "[TALDEREN UI]");
            }
        }

        /// <summary>
        /// Trigger a UI event, sending the event instance and the callback instance
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="eventInstance"></param>
        internal static void TriggerEvent<T>(T eventInstance)
        {
            // The key is the compile-time type T, not the runtime type of eventInstance.
            // Triggering through a base-typed variable does not reach listeners of the subclass.
            Type eventType = typeof(T);

            if (eventDictionary.TryGetValue(eventType, out Delegate eventDelegate))
            {

                // Subscribe stores only Action<T> under typeof(T), so a mismatch means the entry
                // was written some other way.
                if (eventDelegate is Action<T> action)
                {
                    action?.Invoke((T)eventInstance);
                }
                else
                {
                    // Handle the case where the delegate type doesn't match the expected type
                    TALDERENUtils.PrintError($"Delegate type mismatch for event: {eventType}", null, "[TALDEREN UI]");
                }
            }
            else
            {
                // Triggering with no subscribers is not an error; it only logs a warning.
                TALDERENUtils.PrintWarning($"No event instance found for event type: {eventType}", null, "[TALDEREN UI]");
            }


        }
    }
}
