using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling list built on TabviewView. Every cell uses the same prefab and the same size, and the
/// count comes from mCellItemNum.
/// </summary>
public class ScrollList : TabviewView {

	public delegate void updateCell (GameObject obj);
	[Tooltip("列表的item对象")]
	public GameObject mCellItem;//cell 的 Item对象
	[Tooltip("列表item大小")]
	public Vector2  mCellItemSize;//cell 的大小
	[Tooltip("列表的item数量")]
	public int mCellItemNum;//cell 的数量


	public updateCell mUpdateCell;
	void Awake()
	{
		// The base Awake has to run first. The three callbacks are then added with += so that
		// handlers already set on the base stay in place.
		base.Awake ();

		fCellNumber+=cellNumber;//添加列表item的数量回调
		fCellSize+=cellSize;//添加列表item的size的设置
		fcellAtIndex+=tabCellAtIndex;//添加列表cell的关联处理方案
	}

	/// <summary>
	/// Cells the number.列表item的数量
	/// </summary>
	/// <returns>The number.</returns>
	public int cellNumber()
	{
		return this.mCellItemNum;
	}
	/// <summary>
	/// Cells the size.列表item的size
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="idx">Index.</param>
	public Vector2 cellSize(int idx)
	{
		return mCellItemSize;
	}

	/// <summary>
	/// 注册代理Additive.没有办法在Editor中添加动态的作为代理的方法，所以在Awake 方法中注册
	/// </summary>
	public void registerDelegateOnEditor()
	{

	}

	/// <summary>
	/// Tabs the cell at index.
	/// </summary>
	/// <returns>The cell at index.</returns>
	/// <param name="tabview">Tabview.</param>
	/// <param name="idx">Index.</param>
	public GameObject tabCellAtIndex(TabviewView tabview,int idx)
	{
		// A recycled cell is reused when one is available, and a new copy of mCellItem is made
		// only when the queue is empty. Filling the cell's content is left to mUpdateCell.
		GameObject obj = tabview.dequeueCell ();
		if (obj == null) {
			obj=GameObject.Instantiate (mCellItem);
		}
		if (mUpdateCell != null) {
			mUpdateCell (obj);
		}
		return obj;

	}
}
