/*
 * Loads every config table from the downloaded Data folder and serves rows by type and unikey.
 * Init maps each file name to a class in this assembly by reflection, reads the file with LitJson
 * as an array of that class and indexes the rows by their unikey field. Later lookups go through
 * GetDicByType, so Init must run before any table is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace com.game.data
{
    /// <summary>
    /// The config tables: each downloaded Data/{name}.json is a JSON array of rows of the class
    /// com.game.data.{name}, kept by their unikey in the order of the file.
    /// </summary>
    public class BaseDataMgr
    {
        public static BaseDataMgr instance = new BaseDataMgr();

        private readonly Dictionary<Type, Dictionary<uint, object>> tables = new Dictionary<Type, Dictionary<uint, object>>();

        public void Init()
        {
            // Clearing first means a second Init drops tables whose files are gone.
            tables.Clear();
            foreach (string file in Directory.GetFiles(ClientUpdate.GetLocalAssetBundlePath("Data", true), "*.json"))
            {
                // The file name must match a class name in com.game.data exactly.
                Type type = typeof(BaseDataMgr).Assembly.GetType("com.game.data." + Path.GetFileNameWithoutExtension(file));
                Dictionary<uint, object> table = new Dictionary<uint, object>();
                foreach (object row in (Array)JsonMapper.ToObject(File.ReadAllText(file), type.MakeArrayType()))
                {
                    // Each row class needs a uint field named unikey. A duplicate unikey keeps the
                    // later row.
                    table[(uint)type.GetField("unikey").GetValue(row)] = row;
                }
                tables[type] = table;
            }
        }

        public Dictionary<uint, object> GetDicByType<T>()
        {
            Dictionary<uint, object> table;
            // A missing table gives a new empty dictionary that is not stored, so anything added
            // to it is lost.
            return tables.TryGetValue(typeof(T), out table) ? table : new Dictionary<uint, object>();
        }

        public T GetDataById<T>(uint id) where T : class
        {
            object row;
            GetDicByType<T>().TryGetValue(id, out row);
            // A missing id, or a row of another type, gives null.
            return row as T;
        }

        /// <summary>The gifts of one list, in the order of the file.</summary>
        public List<SysGiftVo> GetGiftListByID(int id)
        {
            List<SysGiftVo> gifts = new List<SysGiftVo>();
            // Scans the whole gift table and keeps the rows whose id equals the list id.
            foreach (SysGiftVo gift in GetDicByType<SysGiftVo>().Values)
            {
                if (gift.id == id)
                {
                    gifts.Add(gift);
                }
            }
            return gifts;
        }

        public SysVipInfoVo GetVIPInfoVo(uint level)
        {
            // The VIP level serves as the unikey.
            return GetDataById<SysVipInfoVo>(level);
        }
    }
}
