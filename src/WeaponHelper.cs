/*
 * Adds ammo one round at a time during a reload; BeginAddOneAmmo resets the shared round index and
 * loads per-weapon durations, which each AddOneAmmo call reads to set the reload sound's pitch.
 */
using System.Collections.Generic;
using UnityEngine;


class WeaponHelper : MonoBehaviour
{
    public Weapon weapon;
    private int addOneAmmoIndex;
    List<float> reloadTimes;

    void AddOneAmmo()
    {
        float duration = reloadTimes[addOneAmmoIndex];
        // A duration of 1.427 gives pitch 2; with a reload rate of 1 and fast reload on, it
        // becomes 6.
        float pitch = 2.854f / duration;  // 反正是固定的声音长度
        pitch *= weapon.ReloadRate * (weapon.IsFastReload ? 3 : 1);

        weapon.TrySetReloadPos();
        addOneAmmoIndex++;
        weapon.AddAmmo(1);
        SAudio.Instance().PlayEffect("OGG/multiply_reload.ogg", pitch);
    }

    void BeginAddOneAmmo()
    {
        addOneAmmoIndex = 0;
        weapon.TrySetReloadPos();
        if (reloadTimes == null)
        {
            reloadTimes = Weapon.TryFindValueWithDic(Weapon.MULTIPLY_RELOAD_TIMES, weapon.Id, new List<float>());
            if (reloadTimes.Count == 0)
                Debug.LogError("WeaponHelper BeginAddOneAmmo Fail: not find times data");
        }
    }


}
