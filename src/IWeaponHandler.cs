/// <summary>
/// Receives the Weapon involved whenever weapons are initialized, equipped or switched.
/// </summary>
public interface IWeaponHandler
{
    void OnWeaponsInitialized(Weapon equipped);

    void OnWeaponEquipped(Weapon equipped);

    void OnWeaponSwitched(Weapon equipped);
}
