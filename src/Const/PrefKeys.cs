namespace Const
{
    /// <summary>
    /// PlayerPrefs keys of the saved game, user and weapon data.
    /// </summary>
    public static class PrefKeys
    {
        public const string GameData = "game_data";
        public const string UserData = "user_data";
        public const string WeaponData = "weapon_data";
    }
}
