using UnityEngine;

/// <summary>
/// Fires the equipped gun: every shot (a FireNew event of the gun's fire clip) sends the upgrade's
/// bullets from one hand at the locomotion's target.
/// </summary>
public class Shooting : IWeaponHandler
{
    const float spread = 5f;

    Transform bulletSpawnParent;
    Transform leftHand;
    Transform rightHand;
    Transform aimTransform;
    Transform player;
    LocoMotion2 locomotion;
    Weapon weapon;

    // Seconds the reload bar takes to fill; faster at higher levels, as the menus' reload bars show.
    public float reload;

    public Shooting(Transform bulletSpawnParent, Transform leftHand, Transform rightHand, Transform aimTransform, Transform player, LocoMotion2 locomotion)
    {
        this.bulletSpawnParent = bulletSpawnParent;
        this.leftHand = leftHand;
        this.rightHand = rightHand;
        this.aimTransform = aimTransform;
        this.player = player;
        this.locomotion = locomotion;
    }

    // Bullets in one shot: the upgrade's fire rate.
    public int TotalBullets { get { return (int)Upgrade.fireRate; } }

    public void Shoot(int muzzle)
    {
        Transform hand = muzzle == 0 ? leftHand : rightHand;
        Transform target = locomotion.target != null ? locomotion.target : aimTransform.GetChild(0);
        Vector3 direction = target.position - hand.position;
        direction.y = 0;
        int count = TotalBullets;
        for (int i = 0; i < count; i++)
        {
            Quaternion aim = Quaternion.LookRotation(direction) * Quaternion.Euler(0, (i - (count - 1) / 2f) * spread, 0);
            BulletPool.Fire(bulletSpawnParent, hand.position, aim, Upgrade.damage);
        }
        player.GetComponent<PlayerController>().totalBullets--;
    }

    WeaponUpgrade Upgrade
    {
        get { return weapon.weaponDetails.weaponUpgrades[weapon.weaponInfo.weaponLevel]; }
    }

    public void OnWeaponsInitialized(Weapon equipped)
    {
        weapon = equipped;
        reload = 1.5f / (equipped.weaponInfo.weaponLevel + 1);
    }

    public void OnWeaponEquipped(Weapon equipped)
    {
        OnWeaponsInitialized(equipped);
    }

    // A gun put away mid-shot leaves nothing pending for the new one.
    public void OnWeaponSwitched(Weapon switchedWeapon)
    {
        locomotion.isShooting = false;
        locomotion.isReloading = false;
    }
}
