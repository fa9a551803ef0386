/*
 * Draws a level bar as a row of cell images, filled up to a current value, and keeps one cell per
 * level of the maximum. Awake loads the empty and filled sprites. SetValue adds or removes cells
 * when the maximum changes, re-centres the row and then sets each cell's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 进度条控制
/// </summary>
public class CellProgressController : MonoBehaviour 
{
	private const float kProductLevelImagePadding = 3.0f;

	private Sprite m_emptyImage = null;
	private Sprite m_fillImage = null;
	private List<Image> m_cellImages = null;

	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		m_cellImages = new List<Image>();
		m_emptyImage = AssetLoader.LoadSprite(AssetFamily.ImageUI, "level_empty");
		m_fillImage = AssetLoader.LoadSprite(AssetFamily.ImageUI, "level_fill");
	}
	
	/// <summary>
	/// 设置进度
	/// </summary>
	/// <param name="cur"></param>
	/// <param name="max"></param>
	public void SetValue(int cur, int max)
	{
		// The row is rebuilt only when the maximum changes; cells are added at the end and removed
		// from the front, and all of them are then placed again.
		if (max != m_cellImages.Count)
		{
			int numberChange = max - m_cellImages.Count;
			if (numberChange > 0)
			{
				for (int i = 0; i < numberChange; ++i)
				{
					GameObject cell = new GameObject("Level");
					Image cellImage = cell.AddComponent<Image>();
					cellImage.sprite = m_emptyImage;
					cellImage.SetNativeSize();
					RectTransform rectTransform = cellImage.GetComponent<RectTransform>();
					rectTransform.SetParent(transform);
					rectTransform.localScale = Vector3.one;
					m_cellImages.Add(cellImage);
				}
			}
			else
			{
				for (; numberChange < 0; ++numberChange)
				{
					Destroy(m_cellImages[0].gameObject);
					m_cellImages.RemoveAt(0);
				}
			}
			for (int j = 0; j < m_cellImages.Count; ++j)
			{
				m_cellImages[j].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetCellImagePosition(j, m_cellImages.Count), 0.0f, 0.0f);
			}
		}
		// Clamps cur to 0..max; for example, cur 7 with max 5 fills all five cells, and cur -1
		// fills none.
		cur = Mathf.Min(Mathf.Max(cur, 0), max);
		for (int k = 0; k < cur; ++k)
		{
			m_cellImages[k].sprite = m_fillImage;
		}
		for (int l = cur; l < m_cellImages.Count; ++l)
		{
			m_cellImages[l].sprite = m_emptyImage;
		}
	}
	
	private float GetCellImagePosition(int cellIndex, int cellCount)
	{
		if (cellCount == 1)
		{
			return 0.0f;
		}
		// Centres the row on x 0: with 3 cells whose sprite is 0.2 units wide (20 after the ×100),
		// the width is 60+2×3=66, so the cells sit at -23, 0 and 23.
		float containerWidth = m_emptyImage.bounds.size.x * 100.0f * cellCount + ((cellCount != 0) ? (kProductLevelImagePadding * (cellCount - 1)) : 0.0f);
		return (cellIndex + 0.5f) * m_emptyImage.bounds.size.x * 100.0f + cellIndex * kProductLevelImagePadding - containerWidth / 2.0f;
	}
}
