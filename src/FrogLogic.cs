using UnityEngine;

/// <summary>
/// Fog zone: while the player is inside, mBlack is hidden and the player is told of one more fog
/// zone.
/// </summary>
public class FrogLogic : MonoBehaviour {
	public playerContral mRole;

	public SpriteRenderer mBlack;

	bool mremoved = true;
	// Use this for initialization
	void Awake () {
	}

	// Use this for initialization
	void Start () {
		mRole = GameObject.Find (Config.mcurBattleRoleObjectName).GetComponent<playerContral>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
		

	/** 
	*  @描述    	在 这这个函数中 玩家会拾取火把 然后其他人会看到火把的 暗影
	*  @创建时间  	2017/12/7
	*  @参数    	other 与玩家产生碰撞的那东西 
	*  @返回值  	void 
	*/
	public void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject == mRole.gameObject) {
			mRole.addFlog ();
			if (mBlack != null) {
				mBlack.enabled = false;
			}
			mremoved = false;
		}
	}

	/** 
	*  @描述    	在 销毁时 角色会丢失暗影
	*  @创建时间  	2017/12/7
	*  @参数    	 
	*  @返回值  	void 
	*/
	public void OnDestroy() {
		// If the zone is destroyed with the player still inside, the fog the player entered is
		// taken away, keeping addFlog and RemoveFlog paired.
		if (!mremoved) {
			mRole.RemoveFlog ();
		}
	}

	/** 
	*  @描述    	在 在这个logic 移除范围之外会被视为角色丢失暗影
	*  @创建时间  	2017/12/7
	*  @参数    	other 与玩家产生碰撞的那东西 
	*  @返回值  	void 
	*/
	public void OnTriggerExit2D(Collider2D other) {
		if (other.gameObject == mRole.gameObject) {
			if (mBlack != null) {
				mBlack.enabled = true;
			}
			mRole.RemoveFlog ();
			mremoved = true;
		}
	}
}
