/*
 * Static hub for two events, scope state and ammo counts. The On... methods invoke them and do
 * nothing when no listener is subscribed.
 */
using System;
using UnityEngine;

public static class EventManager
{
    public static Action<int,float> UpdateBulletInformationEvent;
    public static Action<bool> isWeaponScopingEvent;

    public static void OnWeaponIsScoping(bool isWeaponScoping)
    {
        isWeaponScopingEvent?.Invoke(isWeaponScoping);
    }

    public static void OnUpdateBulletInformation(int currentAmmo ,float maxAmmo)
    {
        UpdateBulletInformationEvent?.Invoke(currentAmmo, maxAmmo);
    }
}
