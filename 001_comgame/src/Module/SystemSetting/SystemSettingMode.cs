/*
 * Holds the settings with their defaults until ReadSystemSettingFromLocal replaces them from the
 * device's saved string. SaveSystemSettingToLocal writes them back as nine comma-joined numbers,
 * in a fixed order that both methods share. The map line fields are filled by SystemSettingControl
 * from the server's answers to the requests sent here.
 */
using System.Collections.Generic;
using System.IO;
using com.game.module.test;
using com.game.Public.LocalVar;
using com.game.utils;
using Proto;

namespace Com.Game.Module.SystemSetting
{
    /// <summary>The settings, kept on this device, and the map lines the role can switch between.</summary>
    public class SystemSettingMode : BaseMode<SystemSettingMode>
    {
        /// <summary>
        /// GameQuality takes one of these two values, and GOOD is the default.
        /// </summary>
        public const int GAME_QUALITY_FILTER = 0;
        public const int GAME_QUALITY_GOOD = 1;

        private const string SETTING_KEY = "SystemSetting";

        public int SceneVolumn = 50;
        public int EffectVolumn = 70;
        public bool HidePlayer;
        public bool HideMainViewChat;
        public bool WorldVoice = true;
        public bool GuildVoice = true;
        public bool TeamVoice = true;
        public bool PrivateVoice = true;
        public int GameQuality = GAME_QUALITY_GOOD;

        /// <summary>The line the role is on, and every line of its map.</summary>
        public uint My_instance;
        public List<uint> MyMap_instance = new List<uint>();

        /// <summary>Throws where the kept value is not nine numbers.</summary>
        public void ReadSystemSettingFromLocal()
        {
            // If no string was saved, GetString returns the empty default, so the defaults stay.
            string saved = LocalVarManager.GetString(SETTING_KEY, string.Empty);
            if (saved == string.Empty)
            {
                return;
            }
            int[] values = StringUtils.GetArrayStringToInt(saved);
            // The order here must match SaveSystemSettingToLocal: index 0 is the scene volume and
            // index 8 is the quality. A boolean is true only for 1.
            SceneVolumn = values[0];
            EffectVolumn = values[1];
            HidePlayer = values[2] == 1;
            HideMainViewChat = values[3] == 1;
            WorldVoice = values[4] == 1;
            GuildVoice = values[5] == 1;
            TeamVoice = values[6] == 1;
            PrivateVoice = values[7] == 1;
            GameQuality = values[8];
        }

        public void SaveSystemSettingToLocal()
        {
            // For example, the defaults are saved as 50,70,0,0,1,1,1,1,1.
            int[] values = { SceneVolumn, EffectVolumn, HidePlayer ? 1 : 0, HideMainViewChat ? 1 : 0, WorldVoice ? 1 : 0,
                GuildVoice ? 1 : 0, TeamVoice ? 1 : 0, PrivateVoice ? 1 : 0, GameQuality };
            LocalVarManager.SetString(SETTING_KEY, string.Join(",", values));
        }

        public void RequestMy_instance()
        {
            MemoryStream stream = new MemoryStream();
            Module_4.write_4_1(stream);
            AppNet.gameNet.send(stream, 4, 1);
        }

        public void RequestMyMap_instance(uint instance)
        {
            MemoryStream stream = new MemoryStream();
            Module_4.write_4_2(stream, instance);
            AppNet.gameNet.send(stream, 4, 2);
        }
    }
}
