/*
 * Controls a civilian. It wanders at random until the player role comes within 0.4. It is then
 * counted as saved, finds a path over the map's pathfinding graph to mdestnation, and walks that
 * path node by node, destroying itself on arrival. Its position is kept as a graph point, mPoint,
 * through flushPoint. While wandering, that point is refreshed at most once per frame, because
 * LateUpdate clears mFlushPoint. Civilians with a FollowedAttacter skip all movement and are
 * handled only through excuteDamage.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

public class CivilianLogic : MonoBehaviour {
	public enum VIVILIAN_STATE{
		VIVILIAN_STATE_SLEEP = 0,
		VIVILIAN_STATE_MOVE = 1,
		VIVILIAN_STATE_WANDER = 2,//游走状态
	}

	public VIVILIAN_STATE MState = VIVILIAN_STATE.VIVILIAN_STATE_WANDER;

	[Tooltip("目的地")]
	public Transform mdestnation;
	GameObject mRole;

	GameObject mMap;

	public lormeRel.StEvdanorPoint mPoint;//当前点
	public lormeRel.StEvdanorPoint mNextPoint;//平滑移动携带的点

	float mMoveTime;
	float mStandTime;
	/// <summary>
	/// Seconds until the next wander change. The first change comes after 2 s, and later ones after
	/// a random 1.2 to 3 s.
	/// </summary>
	float mMoveDelta = 2;
	lormeRel.StEvdanorGraph mGraph;//寻路图
	bool mFlushPoint;
	/// <summary>
	/// Alternates wander behaviour between 0 (start walking) and 1 (stop).
	/// </summary>
	int mBehaviorIdx = 0;
	/// <summary>
	/// Index of the current node in mMovePath. The path is stored destination first, so this counts
	/// down from Count - 1 to 0.
	/// </summary>
	int mPathIdx = -1;



	SkeletonAnimation skeletonAnimation;

	List<lormeRel.StEvdanorPoint> mMovePath;//寻路路径
	int mMoveState = 0;//0为停止，1为移动

	[Tooltip("被救的音效")]
	public AudioClip mSavedSound;
	[Tooltip("被杀的音效")]
	public AudioClip mKilledSound;
	AudioSource mAudioSource;

	[HideInInspector]
	public FollowedAttacter mFAttacker;

	// Use this for initialization
	void Start () {
		this.mMovePath = new List<lormeRel.StEvdanorPoint> ();
		skeletonAnimation = this.gameObject.GetComponent<SkeletonAnimation> ();
		mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		mMap = this.transform.parent.gameObject;
		MapScript mapscript = mMap.GetComponent<MapScript> ();
		this.mGraph = mapscript.getGraph;
		mapscript.addCivilian (this);

		this.mAudioSource = Camera.main.GetComponent<AudioSource> ();

		this.mFAttacker = this.GetComponent<FollowedAttacter> ();
	}

	public bool IsFlushPoint{
		get{
			return this.mFlushPoint;
		}
	}

	void Update(){
		if (Config.mGameState != Game_State.Game_State_Runing) {
			return;
		}

		// Civilians with a FollowedAttacter do none of the wandering or rescue logic.
		if(mFAttacker != null)
			return;
		Vector2 v2 = this.transform.position;
		Vector2 v22 = mRole.transform.position;

		float distance = Vector2.Distance (v2, v22);
		// Runs when the role reaches a civilian that is not yet moving, or when a moving civilian
		// has an empty path. Each run clears children, disables the collider, builds the path and
		// adds one to both save counters.
		if ((distance <= 0.4f && MState != VIVILIAN_STATE.VIVILIAN_STATE_MOVE) || 
			(MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE && this.mMovePath.Count <=0) ) {
			for(var i = this.transform.childCount -1; i >= 0; i--){
				Destroy (this.transform.GetChild (i).gameObject);
			}
			CircleCollider2D bc2d = this.GetComponent<CircleCollider2D> ();
			bc2d.enabled = false;
			// findPathToEnd reads mPoint, so a point is forced into existence here even in the
			// move state.
			this.flushPoint (mPoint == null);
			this.findPathToEnd ();
			MState = VIVILIAN_STATE.VIVILIAN_STATE_MOVE;
			MapScript ms = mMap.GetComponent<MapScript> ();
			ms.RemoveCivilian (this, false);
			ms.mSaveCivilianNum++;
			Config.mSaveCivilianNum += 1;
			if (this.mSavedSound != null) {
				lormeRel.AudioManager.playAudio (mAudioSource, this.mSavedSound);
			}
		} 

		if (this.MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE) {
			// Picks the next node only when idle. With a three-node path, the index starts at 2,
			// the first target is index 1 and the last is index 0, the destination.
			if (this.mMovePath.Count > 0 && mPathIdx >= 1 && this.mMoveState == 0) {
				--mPathIdx;
				this.mMoveState = 1;
				this.mNextPoint = this.mMovePath [mPathIdx];

				Vector2 curpos = this.gameObject.transform.localPosition;
				Vector2 targetPos = this.mNextPoint.mVec2 - curpos;
	

				float angle = Vector2.Angle (Vector2.right, targetPos);
				// Vector2.Angle is unsigned (0 to 180), so the result is negated below the x axis
				// to give a signed heading.
				if (targetPos.y < 0) {
					angle = 0f - angle; 
				}

				Vector3 v3 = Vector3.zero;
				// The model faces its rotation plus 90 degrees, as in the wander branch, so a
				// heading of 0 (right) becomes z = -90.
				v3.z = angle - 90;
				this.gameObject.transform.rotation = Quaternion.Euler (v3);

				float s = Mathf.Sin (angle * Mathf.Deg2Rad);
				float c = Mathf.Cos (angle * Mathf.Deg2Rad);
				Vector2 v2d = Vector2.zero;
				// Speed is 3.5 along the heading. For example, a heading of 90 gives a velocity of
				// (0, 3.5).
				v2d.x = 3.5f * c;
				v2d.y = 3.5f * s;
				Rigidbody2D rigi2d = this.GetComponent<Rigidbody2D> ();
				rigi2d.velocity = v2d;

				this.skeletonAnimation.timeScale = 2f;
				skeletonAnimation.state.SetAnimation (0, "move", true);
			} 

			if (mMoveState == 1) {
				Vector2 curpos = this.gameObject.transform.localPosition;
				float distanceNext = Vector2.Distance (this.mNextPoint.mVec2, curpos);

				//到达终点
				float distanceEnd = Vector2.Distance (curpos, this.mdestnation.transform.localPosition);
				// The destination is checked before the node, so reaching the end (within 0.3)
				// wins over reaching a node (within 0.2).
				if(distanceEnd <= 0.3f){
					GameObject.Destroy (this.gameObject);
					return;
				}else if (distanceNext <= 0.2f) {
					this.mMoveState = 0;
					// Snapping to the node makes the next heading start from the exact node
					// position.
					this.gameObject.transform.localPosition = this.mNextPoint.mVec2;
					return;
				}
			}

			// Debug lines appear only in the Windows editor and are offset by the map position,
			// because path points are local.
			if (Application.platform == RuntimePlatform.WindowsEditor) {
				Vector2 mapV2 = this.mMap.transform.position;
				if (this.mMovePath.Count > 0) {
					for (int i = 1; i < this.mMovePath.Count; i++) {
						Debug.DrawLine (this.mMovePath [i-1].mVec2 + mapV2, this.mMovePath [i].mVec2 + mapV2, Color.red);
					}
				}
			}
			return;
		}

		mMoveTime += Time.deltaTime;
		if (mMoveTime >= mMoveDelta ) {
			mMoveTime = 0;

			this.mMoveDelta = Random.Range (1.2f, 3f);
			if (mBehaviorIdx == 0) {
				this.mBehaviorIdx = 1;
					
				Rigidbody2D rigi2d = this.GetComponent<Rigidbody2D> ();
				Vector3 v3 = Vector3.zero;
				// A random heading from 0 to 359, followed by a speed of 1 along rotation plus 90.
				v3.z = Random.Range (0, 360);

				this.gameObject.transform.rotation = Quaternion.Euler (v3);

				float s = Mathf.Sin ((v3.z + 90) * Mathf.Deg2Rad);
				float c = Mathf.Cos ((v3.z + 90 )* Mathf.Deg2Rad);
				Vector2 v2d = Vector2.zero;
				v2d.x = 1 * c;
				v2d.y = 1 * s;
				rigi2d.velocity = v2d;

				skeletonAnimation.state.SetAnimation (0, "move", true);
			} else {
				this.mBehaviorIdx = 0;
				Rigidbody2D rigi2d = this.GetComponent<Rigidbody2D> ();
				rigi2d.velocity = Vector2.zero;
				skeletonAnimation.state.SetAnimation (0, "standby", true);
			}
		}
	}

	/// <summary>
	/// Adds the destination as a temporary point and links both endpoints into the graph. It runs
	/// Pathfinding from mPoint, then follows mpParent back from the destination to build a
	/// destination-first path. Both temporary points are deleted from the graph afterwards.
	/// </summary>
	void findPathToEnd(){
		Vector2 v2 = this.mdestnation.transform.localPosition;
		lormeRel.StEvdanorPoint point = new lormeRel.StEvdanorPoint ();
		point.mVec2.x = v2.x;
		point.mVec2.y = v2.y;
		// The new id is the current point count.
		point.mId = this.mGraph.mPoints.Count;

		this.mGraph.addPoint (point);
		addLine (this.mPoint);
		addLine (point);



		lormeRel.Pathfinding.mTarget = point;
		lormeRel.Pathfinding.Execute(this.mGraph, this.mPoint.mId);
		this.mMovePath.Clear ();
		this.mMovePath.Add (point);
		for(lormeRel.StEvdanorPoint next = point.mpParent; next!=null; next = next.mpParent){
			this.mMovePath.Add (next);
		}
		// A single entry means the destination had no parent chain. Adding the start gives a
		// two-node path that heads straight for the destination.
		if (this.mMovePath.Count == 1) {
			this.mMovePath.Add (this.mPoint);
		}

		this.mPathIdx = this.mMovePath.Count - 1;
		this.mMoveState = 0;
		this.mGraph.deltPoint (this.mPoint.mId);
		this.mGraph.deltPoint (point.mId);
	}

	private void addLine(lormeRel.StEvdanorPoint p){
		// Over five rounds, picks the nearest original point (key below mSrcPointNum) not yet used
		// and not p itself, and offers each pick to cheackPointCanLink. This needs at least five
		// original points, or curPoint is still null when its id is read.
		int[] usedId = new int[5]{ -1, -1, -1, -1, -1 };
		for ( int i = 0;i < 5; ++i){

			float curDistance = 100000f;
			lormeRel.StEvdanorPoint curPoint = null;
			foreach(KeyValuePair<int, lormeRel.StEvdanorPoint> e in this.mGraph.mPoints){
				
				if(e.Value == p){
					continue;
				}
				if(e.Key >= this.mGraph.mSrcPointNum)
					continue;
				if(usedId[0] == e.Key || usedId[1] == e.Key || usedId[2] == e.Key || usedId[3] == e.Key || usedId[4] == e.Key)
					continue;

				float distance = Vector2.Distance (e.Value.mVec2, p.mVec2);
				if (distance < curDistance) {
					curDistance = distance;
					curPoint = e.Value;
				}
			}
			usedId [i] = curPoint.mId;
			this.mGraph.cheackPointCanLink (p, curPoint, mMap);
		}
	}

	/// <summary>
	/// Returns null while moving unless forced. A point already refreshed this frame, or one still
	/// at the current position, is returned unchanged. Otherwise the old id is deleted and the
	/// point is re-added under id = count.
	/// </summary>
	public lormeRel.StEvdanorPoint flushPoint(bool ingoremove = false){
		if (this.MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE && !ingoremove) {
			return null;
		}

		if (this.mFlushPoint) {
			return this.mPoint;
		}

		this.mFlushPoint = true;
		Vector2 curPos = this.transform.localPosition;

		if (this.mPoint == null) {
			this.mPoint = new lormeRel.StEvdanorPoint ();
		} else {
			if(this.mPoint.mVec2.x == curPos.x && this.mPoint.mVec2.y == curPos.y){
				return this.mPoint;
			}
			this.mGraph.deltPoint (this.mPoint.mId);
			this.mPoint.reset ();
		}

		this.mPoint.mVec2.x = curPos.x;
		this.mPoint.mVec2.y = curPos.y;
		this.mPoint.mId = this.mGraph.mPoints.Count;
		this.mGraph.addPoint (this.mPoint);
		return this.mPoint;
	}

	/// <summary>
	/// Clearing the flag lets the next frame's flushPoint refresh a wandering civilian's point.
	/// Moving civilians keep theirs fixed.
	/// </summary>
	void LateUpdate(){
		if(this.MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE){
			return;
		}

		if (this.mPoint == null) {
			return;
		}
		this.mFlushPoint = false;
	}

	public void excuteDamage(float damage = 0f){
		// Removes its graph point first so the pathfinding graph no longer holds this civilian;
		// a later flush makes a new one rather than deleting its old id, which another may hold.
		if (this.mPoint != null) {
			this.mGraph.deltPoint (this.mPoint.mId);
			this.mPoint = null;
			this.mFlushPoint = false;
		}

		// With a FollowedAttacter, the civilian is removed only once the attacker's health reaches
		// zero. Without one, any call removes it, passing true to RemoveCivilian.
		if (this.mFAttacker != null) {
			this.mFAttacker.excuteDamage (damage);
			if(this.mFAttacker.mHp <= 0){
				MapScript mMapCS = mMap.GetComponent<MapScript> ();
				mMapCS.RemoveCivilian (this, false);
				mMapCS.curKilledCivilian++;
				if (this.mKilledSound != null) {
					lormeRel.AudioManager.playAudio (mAudioSource, this.mKilledSound);
				}
				// Destroys only this component, not the GameObject.
				Destroy (this);
			}
		} else{
			MapScript mMapCS = mMap.GetComponent<MapScript> ();

			mMapCS.RemoveCivilian (this, true);
			mMapCS.curKilledCivilian++;
			if (this.mKilledSound != null) {
				lormeRel.AudioManager.playAudio (mAudioSource, this.mKilledSound);
			}
		}
	}
}
