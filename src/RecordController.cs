/*
 * Positions two markers along a horizontal progress line for the current copy within its city, and
 * labels the finish with a localized city name. Awake reads user and copy data and calls
 * SetRoadsLine. SetRoadsLine sums the lengths of every copy in the city and records how much of
 * that lies before the current copy. Start then sets the label and, through CreateIcon, places
 * station icons where one copy ends and the next begins. SetProgress and SetRecord each map a 0 to
 * 1 fraction of the current copy onto the whole line through SetPosition.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RecordController : MonoBehaviour
{
  private RectTransform m_line;
  private RectTransform m_circle;
  private RectTransform m_record;
  private Text m_city;

  /// <summary>
  /// These are filled by SetRoadsLine: the total length of every copy in the city, the current
  /// copy's own length, and the length of all copies with a lower id.
  /// </summary>
  private float m_totalLength = 0f;
  private float m_copyLength = 0f;
  private float m_frontLengrh = 0f;

  private int m_cityId;
  private int[] m_copyId;
  private int m_times;
  private int m_pattern;

  void Awake()
  {
    m_line = transform.Find("Line").GetComponent<RectTransform>();
    m_circle = m_line.Find("Circle").GetComponent<RectTransform>();
    m_record = m_line.Find("Record").GetComponent<RectTransform>();
    m_city = m_line.Find("Finish/City").GetComponent<Text>();
    m_pattern = DataManager.GetInstance().user.pattern;

    m_cityId = DataManager.GetInstance().copy.cityId;
    m_times = DataManager.GetInstance().user.times;
    // This runs in Awake so m_copyId and the lengths are ready before Start calls CreateIcon.
    SetRoadsLine();
  }

  void Start()
  {
    // Pattern 0 hides the whole line, including the markers and the label.
    if (m_pattern == 0)
    {
      m_line.gameObject.SetActive(false);
    }
    else
    {
      m_line.gameObject.SetActive(true);
    }
    // The copy id divided by 10000 picks the label text; a level outside 1 to 9 leaves the label
    // unchanged.
    int level = DataManager.GetInstance().copy.copyId / 10000;
    switch (level)
    {
      case 1:
        m_city.text = Localization.GetInstance().GetText(47);
        break;
      case 2:
        m_city.text = Localization.GetInstance().GetText(48);
        break;
      case 3:
        m_city.text = Localization.GetInstance().GetText(49);
        break;
      case 4:
        m_city.text = Localization.GetInstance().GetText(50);
        break;
      case 5:
        m_city.text = Localization.GetInstance().GetText(51);
        break;
      case 6:
        m_city.text = Localization.GetInstance().GetText(52);
        break;
      case 7:
        m_city.text = Localization.GetInstance().GetText(53);
        break;
      case 8:
        m_city.text = Localization.GetInstance().GetText(94);
        break;
      case 9:
        m_city.text = Localization.GetInstance().GetText(46);
        break;
    }
    // When times is below six, the label is replaced by one fixed text whatever the level.
    if (m_times < 6)
    {
      m_city.text = Localization.GetInstance().GetText(86);
    }
    CreateIcon();
  }

  public void SetProgress(float percentage)
  {
    SetPosition(m_circle, percentage);
  }

  public void SetRecord(float percentage)
  {
    SetPosition(m_record, percentage);
  }

  private void SetPosition(RectTransform tran, float percentage)
  {
    // Example: with total 300, front 100, copy 100 and percentage 0.5, the fraction is (50 + 100)
    // / 300 = 0.5, which places the marker at x = 0, the line's centre. A zero total divides by 1
    // instead.
    float percent =
      (m_copyLength * percentage + m_frontLengrh) / (m_totalLength == 0f ? 1f : m_totalLength);

    Vector3 position = tran.localPosition;
    // The fraction is clamped to 0 to 1 and then scaled by the line width, with an extra 4.51
    // factor when times is below six.
    if (m_times < 6)
    {
      position.x = m_line.rect.size.x * Mathf.Clamp(percent, 0f, 1f) * 4.51f - m_line.rect.size.x / 2;
    }
    else
    {
      position.x = m_line.rect.size.x * Mathf.Clamp(percent, 0f, 1f) - m_line.rect.size.x / 2;
    }
    tran.localPosition = position;
  }

  private void SetRoadsLine()
  {
    int copyId = DataManager.GetInstance().copy.copyId;
    List<int> copyIdArray = new List<int>();
    Config.ConfigCopyItem[] items = DataManager.GetInstance().copy.GetCopyItemList(m_cityId);
    // Only ids below the current one count toward the front length, so the copies are taken to run
    // in ascending id order.
    foreach (var item in items)
    {
      m_totalLength += item.TotalLength;
      copyIdArray.Add(item.CopyId);

      if (copyId == item.CopyId)
      {
        m_copyLength = item.TotalLength;
      }

      if (copyId > item.CopyId)
      {
        m_frontLengrh += item.TotalLength;
      }
    }
    copyIdArray.Sort();
    m_copyId = copyIdArray.ToArray();
  }

  private void CreateIcon()
  {
    // Icons are placed only when times is six or more, and none is placed before the first copy.
    // Example: with lengths 100, 200 and 100 on an 800-wide line, icons go at 100/400*800-400 =
    // -200 and at 300/400*800-400 = 200.
    if (m_times >= 6)
    {
      float tempLength = 0f;
      for (int i = 0; i < m_copyId.Length; i++)
      {
        int id = m_copyId[i];
        Config.ConfigCopyItem item = DataManager.GetInstance().copy.GetCopyItem(m_cityId, id);
        if (i != 0)
        {
          float x = (tempLength / m_totalLength) * m_line.rect.size.x - m_line.rect.size.x / 2;
          GameObject obj = AssetLoader.LoadGameObject(AssetFamily.PrefabCopy, "GassStation");
          obj.transform.SetParent(m_line);
          // Making the icon the first sibling draws it behind the line's other children.
          obj.transform.SetAsFirstSibling();

          obj.transform.localPosition = new Vector3(x, 0f, 10f);
          obj.transform.localScale = Vector3.one;
        }
        tempLength += item.TotalLength;
      }
    }
  }
}
