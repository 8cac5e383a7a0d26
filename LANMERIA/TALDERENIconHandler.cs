/*
 * Holds one shared static Unity event that broadcasts maintenance responses to its listeners.
 */
using LANMERIA.Monitoring;
using UnityEngine.Events;

namespace LANMERIA
{
    class TALDERENIconHandler
    {
        internal static UnityEvent<TALDERENMonitoring.MaintenanceResponse> TALDERENIconStateHandler = new UnityEvent<TALDERENMonitoring.MaintenanceResponse>();
    }
}
