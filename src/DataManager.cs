/*
 * Keeps one shared instance that reads the save file on first use and splits it into user, garage
 * and stage objects. Save copies their current values into a new StorageData and writes it to a
 * file under the persistent data path. ResetSave writes a snapshot that keeps money, sign-in,
 * pattern, vehicles, the selected vehicle and times. Day, hard level and stage instead take a
 * fresh StorageData's values, and those values are also pushed into the live objects.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 数据管理类
/// </summary>
public class DataManager
{
    #region 属性
    private UserData m_user;
    /// <summary>
    /// 主角的信息
    /// </summary>
    public UserData user
    {
        get
        {
            return m_user;
        }
    }

    private GarageData m_garage;
    /// <summary>
    /// 车库信息
    /// </summary>
    public GarageData garage
    {
        get
        {
            return m_garage;
        }
    }

    private CopyData m_copy;
    /// <summary>
    /// 关卡信息
    /// </summary>
    public CopyData copy
    {
        get
        {
            return m_copy;
        }
    }
    #endregion

    /// <summary>
    /// 根据存储的数据生成游戏数据
    /// </summary>
    public void Reload()
    {
        // Load returns a new StorageData when no file exists, so all three objects are always
        // built.
        StorageData storageData = Load();

        m_user = new UserData(storageData);
        m_garage = new GarageData(storageData);
        m_copy = new CopyData(storageData);
    }

    /// <summary>
    /// 存储当前游戏信息
    /// </summary>
    public void Save()
    {
        // Starts from a new object, so any field not copied below is written with its default.
        StorageData storageData = new StorageData();

        //user
        storageData.money = m_user.money;
        storageData.day = m_user.day;
        storageData.times = m_user.times;
        storageData.vehicleId = m_user.vehicleId;
        storageData.signId = m_user.signId;
        storageData.signTime = m_user.signTime;
        storageData.pattern = m_user.pattern;

        //copy
        storageData.copyId = m_copy.copyId;
        storageData.historyDistance = m_copy.historyDistance;

        //garage
        storageData.vehicles = m_garage.GetVehicles();

        //hard
        storageData.hardLv = m_user.hardLv;

        Storage.Save(StorageFilePath, storageData);
    }


    public void ResetSave()
    {
        StorageData storageData = new StorageData();

        //user
        storageData.money = m_user.money;
        storageData.signId = m_user.signId;
        storageData.signTime = m_user.signTime;
        storageData.pattern = m_user.pattern;
        // These go the other way: the live user takes the new StorageData's values rather than
        // saving its own.
        m_user.day = storageData.day;
        m_user.hardLv = storageData.hardLv;


        //copy
        m_copy.copyId = storageData.copyId;
        m_copy.ClearHistoryDistance();

        //garage
        storageData.vehicles = m_garage.GetVehicles();
        storageData.vehicleId = m_user.vehicleId;
        
        //times
        storageData.times = m_user.times;


        Storage.Save(StorageFilePath, storageData);
    }

    /// <summary>
    /// 从存储中读取游戏信息，如果不存在，则生成新的
    /// </summary>
    public StorageData Load()
    {
        Debug.LogFormat("StorageFilePath: {0}", StorageFilePath);
        if (Storage.IsFileExists(StorageFilePath))
        {
            return Storage.Load<StorageData>(StorageFilePath);
        }
        else
        {
            return new StorageData();
        }
    }







    private static DataManager s_instance = null;
    public static DataManager GetInstance()
    {

        // Created and loaded on the first call; later calls return the same instance without
        // reading the file again.
        if (s_instance == null)
        {
            s_instance = new DataManager();
            s_instance.Reload();
        }

        return s_instance;
    }


    public string StorageFilePath
    {
        get
        {
            string fileName = AppConfig.recordFileName;
            // Recomputed on each access from the configured file name inside
            // Application.persistentDataPath.
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
