/*
 * Loads a map's scene and path data and drives its per-frame gameplay: ReadScnFile turns a binary
 * scene file into triggers carrying monster spawn records and sizes the object pool, while
 * ReadMapFile builds an StEvdanorGraph of points and two-way lines from a text file. Awake
 * publishes the map bounds to Config, and Start places the role. Each Update tests the role
 * against untriggered rectangles and the map-change flag. Each LateUpdate moves hit triggers into
 * the active list, fires their waves into a pending-monster pool, and spawns pending monsters
 * whose delay has run out.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using lormeRel;

public class MapScript : MonoBehaviour {

	[Tooltip("地图切换的标识")]
	public GameObject mChangeMapFlag;

	[Tooltip("地图的寻路点数据文件")]
	public string mapfile = "map_0.txt";

	[Tooltip("切换的地图预制体名称")]
	public string mnextMap;

	[Tooltip("地图的场景数据文件")]
	public string scenefile = "";

	public GameObject mRole;

	[Tooltip("角色在地图中的初始位置标识")]
	public GameObject mRolePosFlag;

	private StEvdanorGraph mGraph = null;
	private Vector2 mOftTranslte;
	private List<TriggerData> mTriggets;
	/// <summary>
	/// Staging queue used twice per frame: for triggers hit in Update, and then for triggers whose
	/// count ran out in LateUpdate. Removal is deferred so lists are never changed while they are
	/// being indexed.
	/// </summary>
	private Queue<TriggerData> unUseTrigger = new Queue<TriggerData>();
	private List<TriggerData> mActiveTriggets;
	/// <summary>
	/// Monster records waiting for their mTiming delay to expire before they are spawned.
	/// </summary>
	private List<MonseterDataForTrigger> mMonsterPool;
	private Queue<MonseterDataForTrigger> unUseMonster = new Queue<MonseterDataForTrigger>();
	[HideInInspector]
	public int mSaveCivilianNum = 0;
	[HideInInspector]
	public int curKilledCivilian = 0;

	[HideInInspector]
	public int mCurActiveMonster = 0;
	[HideInInspector]
	public int mCurActiveMonster2 = 0;

	[HideInInspector]
	public List<CivilianLogic> mCivilians = new List<CivilianLogic>();
	[Tooltip("触发器激活的怪物数量限制")]
	public int mTriggerMinNum = 100000;
	[HideInInspector]
	public List<MonsterAi> mMonsters = new List<MonsterAi>();
	[HideInInspector]
	public List<DoorLogic> mDoors = new List<DoorLogic>();
	[HideInInspector]
	public List<Turret> mturrets = new List<Turret>();

	void Awake() {
		// Second step of a map change: Update set CHANGEING before this map was created, and Start
		// finishes the change by setting NORMAL.
		if (Config.mMapState == MAP_STATE.MAP_STATE_CHANGEING) {
			Config.mMapState = MAP_STATE.MAP_STATE_CHANGEOVER;
		}
		// The edge collider's world bounds become the map extent in Config; for example, bounds
		// from (-10,-5) to (30,15) give a width of 40 and a height of 20.
		EdgeCollider2D collider = this.GetComponent<EdgeCollider2D>();
		Vector3 max = collider.bounds.max;
		Vector3 min = collider.bounds.min;
		Config.mMapWidth = max.x - min.x;
		Config.mMApHight = max.y - min.y;
		Config.mMapMinX = min.x;
		Config.mMapMinY = min.y;
		Config.mcurActivedMap = this;
	}

	public void ReadScnFile() {
		// These lists are allocated before the file is read, so a missing or empty file still
		// leaves empty lists for Update and LateUpdate.
		mMonsterPool = new List<MonseterDataForTrigger>();
		mActiveTriggets = new List<TriggerData>();
		Dictionary<string, int> totalNum = new Dictionary<string, int>();
		mTriggets = new List<TriggerData>();
		string filePath = Config.StreamingAssetsPath+"scn/"+scenefile;
		byte[] mInBytes = FileUtils.getFileBinaryData(filePath);
		if (mInBytes == null || mInBytes.Length <= 0) {
			return;
		}
		int buffLen = mInBytes.Length;
		// Counts the bytes consumed so the loop can stop at the end of the buffer.
		int curSeek = 0;
		
		BinaryReader mBinaryReader = new BinaryReader(new MemoryStream(mInBytes));
		TriggerData trigger = null;
		int triggerId = 0;
		while(true) {
			byte v = mBinaryReader.ReadByte();
			curSeek++;
			if (curSeek >= buffLen) {
				break;
			}
			// Skips ahead to a 't' or an 'o', the first letter of a "trigger" or "object" tag; the
			// next five bytes finish the tag.
			while (v != 't' && v != 'o' ) {
				v = mBinaryReader.ReadByte();
				curSeek++;
				if (curSeek>= buffLen) {
					break;
				}
			}
			
			if (curSeek >= buffLen) {
				break;
			}
			
			byte[] tagBytes = mBinaryReader.ReadBytes(5);
			curSeek += 5;
			// A trigger record holds position x and y, range x and y (as floats), an int fire
			// count and a float delay.
			if (tagBytes[0] == 'i' && tagBytes[1] == 'g' && tagBytes[2] == 'g' && tagBytes[3] == 'e' && tagBytes[4] == 'r') {
				trigger = new TriggerData();
				trigger.mIdx = triggerId;
				triggerId++;
				float x = mBinaryReader.ReadSingle();
				curSeek += 4;
				float y = mBinaryReader.ReadSingle();
				curSeek += 4;
				trigger.mPosX = x;
				trigger.mPosY = y;
				trigger.mRangeX = mBinaryReader.ReadSingle();
				curSeek += 4;
				trigger.mRangeY = mBinaryReader.ReadSingle();
				curSeek += 4;
				trigger.mTriggerCoun = mBinaryReader.ReadInt32();
				curSeek += 4;
				trigger.mDelta = mBinaryReader.ReadSingle();
				curSeek += 4; 
				mTriggets.Add(trigger);
			} else if (tagBytes[0] == 'b' && tagBytes[1] == 'j' && tagBytes[2] == 'e' && tagBytes[3] == 'c' && tagBytes[4] == 't') {
				MonseterDataForTrigger monster = new MonseterDataForTrigger();
				int len = mBinaryReader.ReadInt32();
				curSeek += 4;
				mBinaryReader.ReadByte();
				curSeek++;
				byte[] strBytes = mBinaryReader.ReadBytes(len);
				curSeek += len;
				string name = System.Text.Encoding.Default.GetString(strBytes);
				monster.mPrefabName = name;
				if (!totalNum.ContainsKey(name)) {
					totalNum.Add(name, 1);
				} else {
					totalNum[name] ++;
				}
				float mX = mBinaryReader.ReadSingle();
				curSeek += 4;
				float my = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mPosX = mX;
				monster.mPosY = my;
				monster.mAtk = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mAtkCoe = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mHp = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mHpCoe = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mDefense = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mDefenseCoe = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mMoveSpeed = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mShowTime = mBinaryReader.ReadSingle();
				curSeek += 4;
				monster.mLevel = mBinaryReader.ReadInt32();
				curSeek += 4;
				monster.mBufferType = (MonsterData.MonsterBuffer)mBinaryReader.ReadInt32();
				curSeek += 4;
				int nameLen = mBinaryReader.ReadInt32();
				curSeek += 4;
				mBinaryReader.ReadByte();
				curSeek++;
				byte[] strNameBytes = mBinaryReader.ReadBytes(nameLen);
				monster.mName = System.Text.Encoding.Default.GetString(strNameBytes);
				curSeek += nameLen;
				trigger.mMonsters.Add(monster);
			}
			if (curSeek >= buffLen) {
				break;
			}
		}
		mBinaryReader.Close ();

		// Each prefab is preloaded once per object record, capped at 10. A name seen 3 times gets
		// 3 instances; one seen 14 times gets 10.
		foreach (KeyValuePair<string, int> p in totalNum) {
			if (p.Value < 10) { 
				GameObjectPool.getInstance().addPrefab(p.Key, p.Value);
			} else {
				GameObjectPool.getInstance().addPrefab(p.Key, 10);
			}
		}
	}

	public void ReadMapFile() {
		mGraph = new StEvdanorGraph();
		string filePath = Config.StreamingAssetsPath+"map/"+mapfile;
		string inString = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			// Blocks this frame until the request completes.
			WWW myWWW = new WWW(filePath);
			while (!myWWW.isDone);
			inString = myWWW.text;
			myWWW.Dispose();
		} else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			inString = FileUtils.GetTxtFileContent(filePath);
		} else {
			inString = FileUtils.GetTxtFileContent(filePath);
		}
		float maxDistance = 0f;
		int maxId = 0;
		string[] datas = inString.Split(';');//分割字符串
		int validId = 0;
		int lineId = 0;
		for (int i = 0; i < datas.Length; i++) {
			string[] linedata = datas[i].Split(':');
			StEvdanorPoint p1 = null;
			StEvdanorPoint p2 = null;
			for (int j = 0; j< 2; j ++) {
				string[] pos = linedata[j].Split(',');
				// '.' decimals whatever the culture, as the editor writes them.
				float x = float.Parse(pos[0], System.Globalization.CultureInfo.InvariantCulture);
				float y = float.Parse(pos[1], System.Globalization.CultureInfo.InvariantCulture);
				// A point returned here is reused as the segment's end and takes no new id, so
				// validId numbers only distinct points.
				StEvdanorPoint p = mGraph.cheakRepeatPoint(x, y);
				if (p != null) {
					if (p1 == null) {
						p1 = p;
					} else {
						p2 = p;
					}
					continue;
				}
				if (p1 == null) {
					p1 = new StEvdanorPoint(x, y);
					p1.mId = validId;
					p1.mGraph = mGraph;
					mGraph.addPoint(p1);
				} else {
					p2 = new StEvdanorPoint(x, y);
					p2.mId = validId;
					p2.mGraph = mGraph;
					mGraph.addPoint(p2);
				}
				if (validId > maxId) {
					maxId = validId;
				}
				validId ++;
			}
			float distance = Vector2.Distance(p1.mVec2, p2.mVec2);
			if (distance > maxDistance) {
				maxDistance = distance;
			}
			// Each segment is stored as two directed lines with consecutive ids.
			mGraph.AddLine(p1, p2, distance, lineId);
			lineId++;
			mGraph.AddLine(p2, p1, distance, lineId);
			lineId ++;
		}
		mGraph.mMaxDistance = maxDistance;
		mGraph.mSrcPointNum = mGraph.mPoints.Count;
	}

	public StEvdanorGraph getGraph {
		get { return mGraph; }
	}

	void Start() {
		if (Config.mMapState == MAP_STATE.MAP_STATE_CHANGEOVER) {
			Config.mMapState = MAP_STATE.MAP_STATE_NORMAL;
		}
		mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		if (mRolePosFlag != null) {
			Vector3 pos = mRolePosFlag.transform.position;
			// Only the role's x and y come from the flag.
			pos.z = -1;
			mRole.transform.position = pos;
		}
	}
	
	void Update() {
		if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal) {
			return;
		}
		Vector2 curPos = mRole.transform.position;
		Vector2 mapPos = gameObject.transform.position;
		// Trigger positions are relative to the map object, so the role is moved into that frame
		// first.
		Vector2 localPos = curPos - mapPos;
		if (Config.mEnableMonsterTrigger) {
			for (int i = 0; i < mTriggets.Count; i ++) {
				TriggerData d = mTriggets[i];
				float tempX = Mathf.Abs (localPos.x - d.mPosX);
				float tempY = Mathf.Abs (localPos.y - d.mPosY);
				// Axis-aligned box test with the ranges as half-extents. A trigger at (5,2) with
				// range (1,1) fires for local (5.5,2.8), because 0.5 and 0.8 are both within 1.
				if (tempX <= d.mRangeX && tempY <= d.mRangeY) {
					// A zero timer makes the trigger fire in this frame's LateUpdate.
					d.mTime = 0;
					unUseTrigger.Enqueue(d);
				}
			}
		}
		Dictionary<string, int> result = GameObjectPool.getInstance().updateCheackPoolSize();
		if (result != null) {
			foreach (KeyValuePair<string, int> p in result) {
				StartCoroutine(GameObjectPool.getInstance().loadObect(p.Key, p.Value));
			}
		}
		if (mChangeMapFlag == null) { 
			return;
		}
		if (!mChangeMapFlag.activeSelf) {
			return;
		}
		Vector2 v = mChangeMapFlag.transform.position;
		float distance = Vector2.Distance(curPos, v);
		// The state check lets only one change start, and the new state blocks this block and both
		// update passes until a map's Start restores NORMAL.
		if (distance <= 1.1f && Config.mMapState == MAP_STATE.MAP_STATE_NORMAL) {
			Config.mMapState = MAP_STATE.MAP_STATE_CHANGEING;
			GameObject.Find("Canvas").SendMessage("changeMap", mnextMap);
			Destroy (this.gameObject);
			Resources.UnloadUnusedAssets();
		}
	}

	public void LateUpdate() {
		if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal) {
			return;
		}
		while (unUseTrigger.Count > 0) {
			TriggerData trTemp = unUseTrigger.Dequeue();
			mActiveTriggets.Add(trTemp);
			mTriggets.Remove(trTemp);
		}
		unUseTrigger.Clear();
		for (int i = 0; i < mActiveTriggets.Count; i ++) {
			mActiveTriggets[i].mTime -= Time.deltaTime;
			// Example: with mTriggerCoun 3 and mDelta 2, the trigger fires on activation, again 2
			// seconds later and 4 seconds later. The third firing drops the count to 0 and queues
			// it for removal.
			if (mActiveTriggets[i].mTime <= 0 
			    && mCurActiveMonster2 <= mTriggerMinNum
			    && mMonsterPool.Count <= mTriggerMinNum) {
				mActiveTriggets[i].mTriggerCoun --;
				if (mActiveTriggets[i].mTriggerCoun <= 0) {
					unUseTrigger.Enqueue(mActiveTriggets[i]);
				} else {
					mActiveTriggets[i].mTime = mActiveTriggets[i].mDelta;
				}
				//load monster
				for (int j = 0; j < mActiveTriggets[i].mMonsters.Count; j ++) {
					MonseterDataForTrigger d = mActiveTriggets[i].mMonsters[j];
					// The same record may still be pending from an earlier wave, so a clone is
					// added to give each spawn its own timer.
					if (mMonsterPool.Contains(d)) {
						MonseterDataForTrigger comD = d.Clone();
						comD.mTiming = comD.mShowTime;
						mMonsterPool.Add(comD);
					} else {
						d.mTiming = d.mShowTime;
						mMonsterPool.Add(d);
					}
				}
			}
		}
		while (unUseTrigger.Count > 0) {
			TriggerData trTemp = unUseTrigger.Dequeue();
			mActiveTriggets.Remove(trTemp);
		}
		unUseTrigger.Clear();
		for (int i = 0; i < mMonsterPool.Count; i ++) {
			// Nothing in this loop changes mCurActiveMonster2, so this test either lets the whole
			// pass run or stops it at the first entry.
			if (mCurActiveMonster2 < 20) {
				mMonsterPool[i].mTiming -= Time.deltaTime;
				if (mMonsterPool[i].mTiming <= 0) {
					MonseterDataForTrigger d = mMonsterPool[i];
					// The pending record is handed to the pool with the map transform, and the
					// record leaves the pending pool after the loop.
					GameObject obj = GameObjectPool.getInstance().getObjet(this.transform, d.mPrefabName, d);
					unUseMonster.Enqueue(d);
					mCurActiveMonster ++;
				}
			} else {
				break;
			}
		}
		while (unUseMonster.Count > 0) {
			MonseterDataForTrigger d = unUseMonster.Dequeue();
			mMonsterPool.Remove(d);
		}
		unUseMonster.Clear();
		// Reset each frame, so the caps above see only what was added to it since the previous
		// LateUpdate.
		mCurActiveMonster2 = 0;
	}

	public void addCivilian(CivilianLogic obj) {
		mCivilians.Add(obj);
	}
	/// <summary>
	/// With clearObj false, the civilian is only unregistered and its GameObject is left alive.
	/// </summary>
	public void RemoveCivilian(CivilianLogic obj,bool clearObj = true) {
		mCivilians.Remove(obj);
		if (clearObj) {
			Destroy(obj.gameObject);
		}
	}
}
