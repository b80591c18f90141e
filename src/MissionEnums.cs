/*
 * Lists the values that make up a mission: its type, primary and secondary parameters, and
 * territory. Their numbers become the bytes of the encoded id, so reordering or inserting members
 * changes existing ids.
 */
using UnityEngine;

 
public class MissionEnums
{
    public MissionEnums() {
    }

    /// <summary>
    /// Values run by position from Discover = 0 to End = 10.
    /// </summary>
    public enum MissionTypes
    {
        Discover,
        Collect,
        Kill,
        Destroy,
        Upgrade,
        Heal,
        Travel,
        /// <summary>
        /// weapons
        /// </summary>
        Use,
        /// <summary>
        /// mmedkit, boosters,
        /// </summary>
        Power,
        /// <summary>
        /// survive
        /// </summary>
        Die,
        End,
    }

    /// <summary>
    /// Values run by position from Any = 0 to Power = 49. Names shared with SecondaryParam carry
    /// different numbers here, for example GrenadeLauncher = 44 against 6.
    /// </summary>
    public enum PrimaryParam
    {
        Any,
        HumanShooter,
        Bobcat,
        Fox,
        Honey_Badger,
        Warthog,
        Wolverine,
        Black_Bear,
        Chimpanzee,
        Cougar,
        Ox,
        Lion,
        Brown_Bear,
        Tiger,
        Leopard,
        Hippo,
        Crocodile,
        Black_Panther,
        Rhino,
        Hyena,
        Raccoon,
        Wolf,
        Pen,
        Health,
        Enemy,
        Coin,
        Distance,
        Tractor,
        Construction_Tractor,
        Red_Barrel,
        Wooden_Barrel,
        Water_Red_Barrel,
        Water_Wooden_Barrel,
        OilTank,
        SmallHouse,
        BigHouse,
        Crate,
        Water_Crate,
        Bullet,
        PeaShooter,
        Uzi,
        SOS,
        M249,
        PAS,
        GrenadeLauncher,
        RocketLauncher,
        Key,
        Weapon,
        GoldenChest,
        Power,
    }

    public enum SecondaryParam
    {
        /// <summary>
        /// Numbering starts at 1, so a new OMissionData holds secondaryParam 0, which names no
        /// member.
        /// </summary>
        PeaShooter = 1,//0x00000001,
        Uzi = 2,//0x00000002,
        SOS = 3,//0x00000003,
        M249 = 4,//0x00000004,
        PAS = 5,//0x00000005,
        GrenadeLauncher = 6,//0x00000006,
        RocketLauncher = 7,//0x00000007,
        Enemy = 8,//0x00000008,
        Any = 9,//0x00000009,
        Shop = 10,//0x0000000A,
        OilTank = 11,//0x0000000B,
        Bullet = 12,//0x0000000C,
        Barrel = 13,//0x0000000D,
        Power = 14,//0x0000000E,
        Vehicle = 15,//0x0000000F,
    }

    public enum Territory
    {
        /// <summary>
        /// Values run from Land = 0 to Lava = 4.
        /// </summary>
        Land,
        Water,
        Bridge,
        FloatingRock,
        Lava,
    }
}
