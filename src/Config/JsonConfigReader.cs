/*
 * Loads game configuration tables from JSON text assets and serves lookups by integer id.
 * ConfigManager is a lazily created singleton holding one ConfigTable per data set. Load must run
 * before queries return data; it reads each file in turn and picks the language, city, shop_text
 * and vehicle_text files by the locale suffix. Each ConfigTable creates items through Init from a
 * parsed node's children and groups them in lists by Id, so several rows can share one id.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace Config {
    public sealed class ConfigManager {
        /// <summary>
        /// Base names of tables whose file name carries the locale suffix; filled once in the
        /// constructor.
        /// </summary>
        private List<string> m_multiLocalizedTable;

        /// <summary>
        /// Every table starts empty and stays empty until Load reads its file.
        /// </summary>
        private ConfigTable<ConfigLanguageItem> m_cfgLanguage = new ConfigTable<ConfigLanguageItem>();
        private ConfigTable<ConfigCityItem> m_cfgCity = new ConfigTable<ConfigCityItem>();
        private ConfigTable<ConfigCopyItem> m_cfgCopy = new ConfigTable<ConfigCopyItem>();
        private ConfigTable<ConfigCopyVehicleConsumeFuelItem> m_cfgCopyVehicleConsumeFuel = new ConfigTable<ConfigCopyVehicleConsumeFuelItem> ();
        private ConfigTable<ConfigShopItem> m_cfgShop = new ConfigTable<ConfigShopItem>();
        private ConfigTable<ConfigVehicleShopItem> m_cfgVehicleShop = new ConfigTable<ConfigVehicleShopItem>();
        private ConfigTable<ConfigShopPropsItem> m_cfgShopProps = new ConfigTable<ConfigShopPropsItem> ();
        private ConfigTable<ConfigGiftItemItem> m_cfgGiftItem = new ConfigTable<ConfigGiftItemItem>();
        private ConfigTable<ConfigShopTextItem> m_cfgShopText = new ConfigTable<ConfigShopTextItem>();
        private ConfigTable<ConfigSignItemItem> m_cfgSignItem = new ConfigTable<ConfigSignItemItem>();
        private ConfigTable<ConfigVehicleItem> m_cfgVehicle = new ConfigTable<ConfigVehicleItem> ();
        private ConfigTable<ConfigVehicleEngineItem> m_cfgVehicleEngine = new ConfigTable<ConfigVehicleEngineItem> ();
        private ConfigTable<ConfigVehicleTransmissionItem> m_cfgVehicleTransmission = new ConfigTable<ConfigVehicleTransmissionItem> ();
        private ConfigTable<ConfigVehicleWheelsItem> m_cfgVehicleWheels = new ConfigTable<ConfigVehicleWheelsItem> ();
        private ConfigTable<ConfigVehicleGunItem> m_cfgVehicleGun = new ConfigTable<ConfigVehicleGunItem> ();
        private ConfigTable<ConfigVehicleWeightItem> m_cfgVehicleWeight = new ConfigTable<ConfigVehicleWeightItem> ();
        private ConfigTable<ConfigVehicleBoostItem> m_cfgVehicleBoost = new ConfigTable<ConfigVehicleBoostItem> ();
        private ConfigTable<ConfigVehicleArmorItem> m_cfgVehicleArmor = new ConfigTable<ConfigVehicleArmorItem> ();
        private ConfigTable<ConfigVehicleFuelTankItem> m_cfgVehicleFuelTank = new ConfigTable<ConfigVehicleFuelTankItem> ();
        private ConfigTable<ConfigVehicleTextItem> m_cfgVehicleText = new ConfigTable<ConfigVehicleTextItem> ();
        private ConfigTable<ConfigVehicleOpenItem> m_cfgVehicleOpen = new ConfigTable<ConfigVehicleOpenItem> ();

        public ConfigManager() {
            // Only these four names are localized, and every other table loads from its plain
            // name.
            m_multiLocalizedTable = new List<string>();
            m_multiLocalizedTable.Add("language");
            m_multiLocalizedTable.Add("city");
            m_multiLocalizedTable.Add("shop_text");
            m_multiLocalizedTable.Add("vehicle_text");
        }

        /// <summary>
        /// Created by the first GetInstance call.
        /// </summary>
        private static ConfigManager s_instance = null;
        /// <summary>
        /// The properties return the live tables, so rows read by a later Load are visible through
        /// references taken earlier.
        /// </summary>
        public ConfigTable<ConfigLanguageItem> Language
        {
            get
            {
                return m_cfgLanguage;
            }
        }

        public ConfigTable<ConfigCityItem> City
        {
            get
            {
                return m_cfgCity;
            }
        }

        public ConfigTable<ConfigCopyItem> Copy {
            get {
                return m_cfgCopy;
            }
        }

        public ConfigTable<ConfigCopyVehicleConsumeFuelItem> CopyVehicleConsumeFuel {
            get {
                return m_cfgCopyVehicleConsumeFuel;
            }
        }

        public ConfigTable<ConfigShopItem> Shop {
            get {
                return m_cfgShop;
            }
        }

        public ConfigTable<ConfigVehicleShopItem> VehicleShop {
            get {
                return m_cfgVehicleShop;
            }
        }

        public ConfigTable<ConfigShopPropsItem> ShopProps {
            get {
                return m_cfgShopProps;
            }
        }

        public ConfigTable<ConfigGiftItemItem> GiftItem {
            get {
                return m_cfgGiftItem;
            }
        }

        public ConfigTable<ConfigShopTextItem> ShopText {
            get {
                return m_cfgShopText;
            }
        }

        public ConfigTable<ConfigSignItemItem> SignItem {
            get {
                return m_cfgSignItem;
            }
        }

        public ConfigTable<ConfigVehicleItem> Vehicle {
            get {
                return m_cfgVehicle;
            }
        }
        
        public ConfigTable<ConfigVehicleEngineItem> VehicleEngine {
            get {
                return m_cfgVehicleEngine;
            }
        }

        public ConfigTable<ConfigVehicleTransmissionItem> VehicleTransmission {
            get {
                return m_cfgVehicleTransmission;
            }
        }

        public ConfigTable<ConfigVehicleWheelsItem> VehicleWheels {
            get {
                return m_cfgVehicleWheels;
            }
        }
        
        public ConfigTable<ConfigVehicleGunItem> VehicleGun {
            get {
                return m_cfgVehicleGun;
            }
        }

        public ConfigTable<ConfigVehicleWeightItem> VehicleWeight {
            get {
                return m_cfgVehicleWeight;
            }
        }

        public ConfigTable<ConfigVehicleBoostItem> VehicleBoost {
            get {
                return m_cfgVehicleBoost;
            }
        }

        public ConfigTable<ConfigVehicleArmorItem> VehicleArmor {
            get {
                return m_cfgVehicleArmor;
            }
        }
        
        public ConfigTable<ConfigVehicleFuelTankItem> VehicleFuelTank {
            get {
                return m_cfgVehicleFuelTank;
            }
        }
        
        public ConfigTable<ConfigVehicleTextItem> VehicleText {
            get {
                return m_cfgVehicleText;
            }
        }
        
        public ConfigTable<ConfigVehicleOpenItem> VehicleOpen {
            get {
                return m_cfgVehicleOpen;
            }
        }

        public static ConfigManager GetInstance()
        {
            // Creates the instance on the first call, and later calls return the same one. There
            // is no locking.
            if (s_instance == null) {
              s_instance = new ConfigManager();
            }
            return s_instance;
        }

        /// <summary>
        /// The locale suffix is read only when files are loaded, so changing it affects the next
        /// Load, not tables already read.
        /// </summary>
        public string localized 
        {
            get 
            {
                return m_localized;
            }
            set 
            {
                m_localized = value;
            }
        }

        private string m_localized = "cn";

        /// <summary>
        /// Reads every table in a fixed order. Calling it again re-reads all files and replaces
        /// each table whose file is found.
        /// </summary>
        public void Load() 
        {
            m_cfgLanguage.ReadFromJson(GetJsonNodeFromFile("language"));
            m_cfgCity.ReadFromJson(GetJsonNodeFromFile("city"));
            m_cfgCopy.ReadFromJson(GetJsonNodeFromFile("copy"));
            m_cfgCopyVehicleConsumeFuel.ReadFromJson(GetJsonNodeFromFile("copy_vehicle_consume_fuel"));
            m_cfgShop.ReadFromJson(GetJsonNodeFromFile("shop"));
            m_cfgVehicleShop.ReadFromJson(GetJsonNodeFromFile("vehicle_shop"));
            m_cfgShopProps.ReadFromJson(GetJsonNodeFromFile("shop_props"));
            m_cfgGiftItem.ReadFromJson(GetJsonNodeFromFile("gift_item"));
            m_cfgShopText.ReadFromJson(GetJsonNodeFromFile("shop_text"));
            m_cfgSignItem.ReadFromJson(GetJsonNodeFromFile("sign_item"));
            m_cfgVehicle.ReadFromJson(GetJsonNodeFromFile("vehicle"));
            m_cfgVehicleEngine.ReadFromJson(GetJsonNodeFromFile("vehicle_engine"));
            m_cfgVehicleTransmission.ReadFromJson(GetJsonNodeFromFile("vehicle_transmission"));
            m_cfgVehicleWheels.ReadFromJson(GetJsonNodeFromFile("vehicle_wheels"));
            m_cfgVehicleGun.ReadFromJson(GetJsonNodeFromFile("vehicle_gun"));
            m_cfgVehicleWeight.ReadFromJson(GetJsonNodeFromFile("vehicle_weight"));
            m_cfgVehicleBoost.ReadFromJson(GetJsonNodeFromFile("vehicle_boost"));
            m_cfgVehicleArmor.ReadFromJson(GetJsonNodeFromFile("vehicle_armor"));
            m_cfgVehicleFuelTank.ReadFromJson(GetJsonNodeFromFile("vehicle_fuel_tank"));
            m_cfgVehicleText.ReadFromJson(GetJsonNodeFromFile("vehicle_text"));
            m_cfgVehicleOpen.ReadFromJson(GetJsonNodeFromFile("vehicle_open"));
        }

        private JSONNode GetJsonNodeFromFile(string jsonFileName)
        {
            // Looks up the table's name, with any locale suffix, in the Config asset family.
            TextAsset textAsset = AssetLoader.LoadTextAsset(AssetFamily.Config, GetJsonFilePath(jsonFileName));
            if (textAsset == null) 
            {
                Debug.LogErrorFormat("未找到'{0}'配置文件", GetJsonFilePath(jsonFileName));
                // A null result makes ReadFromJson keep the table's existing rows, so a missing
                // file is only logged.
                return null;
            }
            // The rows are the children of the parsed root node.
            return JSON.Parse(textAsset.text);
        }

        private string GetJsonFilePath(string jsonFileName) 
        {
            // "city" with locale "cn" becomes "city_cn", while "vehicle" is returned unchanged.
            if (m_multiLocalizedTable.Contains(jsonFileName)) 
            {
                jsonFileName = string.Format("{0}_{1}", jsonFileName, m_localized);
            }
            return jsonFileName;
        }
    }
    
    /// <summary>
    /// Holds rows of one config type grouped by Id. When nothing matches, queries return default(T)
    /// or an empty array rather than throwing.
    /// </summary>
    public class ConfigTable<T> where T : ConfigItem
    {
        /// <summary>
        /// Filter for the callback queries; returning true selects the item.
        /// </summary>
        public delegate bool Callback(T item);

        /// <summary>
        /// Maps each Id to all rows with that Id, in the order the node's children were read.
        /// </summary>
        private Dictionary<int, List<T>> m_dicts;

        public ConfigTable()
        {
            m_dicts = new Dictionary<int, List<T>>();
        }

        ~ConfigTable()
        {
            Clear();
        }
    
        /// <summary>
        /// Returns the first row stored under id, or default(T) when the id is absent or its list
        /// is empty.
        /// </summary>
        public T Query(int id)
        {
            if (m_dicts.ContainsKey(id))
            {
                List<T> arracy = m_dicts[id];
                if (arracy.Count > 0)
                {
                    return arracy[0];
                }
            }

            return default(T);
        }

        /// <summary>
        /// Scans only the rows under this id, in stored order, and returns the first one the
        /// callback accepts.
        /// </summary>
        public T Query(int id, Callback callback) 
        {
            if (m_dicts.ContainsKey(id)) 
            {
                List<T> arracy = m_dicts[id];
                for (int i = 0; i < arracy.Count; i++) 
                {
                    if (callback(arracy[i])) 
                    {
                        return arracy[i];
                    }
                }
            }
            return default (T);
        }

        /// <summary>
        /// Searches across all ids. The order between ids follows Dictionary enumeration, which is
        /// not defined, so with several matches the one returned is not fixed.
        /// </summary>
        public T Query(Callback callback)
        {
            foreach (var item in m_dicts)
            {
                for (int i = 0; i < item.Value.Count; i++) 
                {
                    if (callback(item.Value[i])) 
                    {
                        return item.Value[i];
                    }
                }
            }

            return default (T);
        }
    
        /// <summary>
        /// Returns a new array, so changing it leaves the table intact, though the items themselves
        /// are shared.
        /// </summary>
        public T[] QueryArray(int id)
        {
            if (m_dicts.ContainsKey(id))
            {
                return m_dicts[id].ToArray();
            }

            return new T[0];
        }

        /// <summary>
        /// Keeps the rows under id that the callback accepts. An unknown id gives an empty array
        /// without calling the callback.
        /// </summary>
        public T[] QueryArray(int id, Callback callback)
        {
            if (m_dicts.ContainsKey(id)) 
            {
                List<T> list = new List<T>();
                List<T> array = m_dicts[id];
                for(int i = 0; i < array.Count; i++ ) 
                {
                    if (callback(array[i])) 
                    {
                        list.Add(array[i]);
                    }
                }
                return list.ToArray();
            }

            return new T[0];
        }

        /// <summary>
        /// Visits every row of every id; an empty table gives an empty array.
        /// </summary>
        public T[] QueryArray(Callback callback)
        {
            List<T> list = new List<T>();
            foreach(KeyValuePair<int, List<T>> dict in m_dicts) 
            {
                for(int i = 0; i < dict.Value.Count; i++) 
                {
                    if (callback(dict.Value[i])) 
                    {
                        list.Add(dict.Value[i]);
                    }
                }
            }

            return list.ToArray();
        }
    
        public void ReadFromJson(JSONNode node)
        {
            // A null node, as from a missing file, leaves the current rows in place.
            if (node == null)
            {
                return;
            }

            // Clearing first makes a reload replace the rows instead of appending to them.
            Clear();
            foreach (JSONNode childNode in node.Children)
            {
                // Activator needs T to have a public parameterless constructor. The Id used as the
                // key is read only after Init has filled the item.
                T item = System.Activator.CreateInstance<T>();
                item.Init(childNode);
                
                // Rows sharing an Id collect in one list; two rows with Id 3 both land under key
                // 3, and Query(3) returns the first.
                if (!m_dicts.ContainsKey(item.Id)) 
                {
                    m_dicts[item.Id] = new List<T>();
                }
                m_dicts[item.Id].Add(item);
            }
        }

        private void Clear()
        {
            // Each list is emptied before the map itself is cleared.
            foreach (var dict in m_dicts)
            {
                dict.Value.Clear();
            }
            m_dicts.Clear();
        }
    }
}
