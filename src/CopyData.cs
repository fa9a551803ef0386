/*
 * Holds the player's current stage: its id, that stage's config row and the best distance reached
 * on it. The config row is looked up again whenever the stage id changes. The city is worked out
 * from the id itself. The multiplier and fuel-ratio getters fall back to 1 and 0 when no config
 * row matches.
 */
using Config;

public class CopyData
{
    private int m_copyId;           //小关卡ID
    private ConfigCopyItem m_copyItem;
    private float m_historyDistance;//历史最远距离


    public CopyData(StorageData data)
    {
        // Assigning through the property runs the config lookup, but only when the id differs from
        // the field. An id of 0 equals the field's default, so no lookup is made and config stays
        // null.
        copyId = data.copyId;

        historyDistance = data.historyDistance;
    }

    #region 属性
    public int cityId
    {
        get
        {
            // Integer division takes the city from the upper digits: stage 20103 gives city 2.
            return m_copyId/10000;
        }
    }
    public int copyId
    {
        get
        {
            return m_copyId;
        }
        set
        {
            if (m_copyId != value)
            {
                m_copyId = value;
                // Searches that city's stages for the one whose CopyId equals the new id; the
                // result is null when none matches.
                m_copyItem = ConfigManager.GetInstance().Copy.Query(this.cityId, delegate(ConfigCopyItem item)
                                                                                 {
                                                                                     return item.CopyId == m_copyId;
                                                                                 });
            }
        }
    }
    public ConfigCopyItem config
    {
        get
        {
            return m_copyItem;
        }
    }
    public float historyDistance
    {
        get
        {
            return m_historyDistance;
        }
        set
        {
            // Only keeps a larger value: after 120, setting 90 leaves 120. ClearHistoryDistance is
            // the only way to lower it.
            if (m_historyDistance < value)
            {
                m_historyDistance = value;
            }
        }
    }
    /// <summary>
    /// 关卡的金币倍率
    /// </summary>
    public float moneyMultiRatio
    {
        get
        {
            // Without a config row the multiplier is 1, so coins stay unscaled.
            if (m_copyItem != null)
            {
                return m_copyItem.MoneyMultiRatio;
            }

            return 1;
        }
    }
    #endregion

    public void ClearHistoryDistance()
    {
        m_historyDistance = 0;
    }

    /// <summary>
    /// 获取指定城市中的的关卡
    /// </summary>
    public ConfigCopyItem GetCopyItem(int cityId, int copyId)
    {
        ConfigCopyItem item = ConfigManager.GetInstance().Copy.Query(cityId, delegate (ConfigCopyItem tmpItem)
                                                                              {
                                                                                  return tmpItem.CopyId == copyId;
                                                                              });

        return item;
    }
    /// <summary>
    /// 获取指定城市中的关卡列表
    /// </summary>
    public ConfigCopyItem[] GetCopyItemList(int cityId)
    {
        ConfigCopyItem[] items = ConfigManager.GetInstance().Copy.QueryArray(cityId);
        return items;
    }
    public float GetCopyVehicleConsumeFuelRatio(int copyId, int vehicleId)
    {
        ConfigCopyVehicleConsumeFuelItem item = ConfigManager.GetInstance().CopyVehicleConsumeFuel.Query(copyId, 
                                                delegate (ConfigCopyVehicleConsumeFuelItem tmpItem)
                                                {
                                                    return tmpItem.VehicleId == vehicleId;
                                                });

        // Without a row for this stage and vehicle pair, the ratio is 0.
        if (item != null)
        {
            return item.ConsumeFuelRatio;
        }

        return 0;
    }

}
