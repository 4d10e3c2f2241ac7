/*
 * Resets per-run values in Config, then loads GameScene and the current level's map prefab at the
 * same time, holding back scene activation until the map is ready. Start launches two coroutines:
 * loadScene starts the scene load with activation disabled, and loadMap requests the prefab.
 * Update polls both each frame. When the prefab request finishes it starts InstantdMap once; that
 * coroutine builds, keeps and hides the map, waits, and then sets mapLoad. Update activates the
 * scene only when load progress has reached 0.9 and mapLoad is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadingScene : MonoBehaviour {
	private AsyncOperation async;
    public Text mTxt;
    public Text mTipText;
    public List<string> mTips = new List<string>();

    private GameObject mMap;
    private ResourceRequest req;
    private bool mapLoad = false;
    private bool misinstanceMap = false;
    public UnityEngine.UI.Image teachImage;

	// Use this for initialization
	void Start () {
        Config.mcurActivedMap = null;
        Config.mTrialUseTime = 240;
        Config.mCollectionNum.Clear();
        Config.mSaveCivilianNum = 0;
        Config.mHpPecnet = 1;
        Config.mPassedMonsterNum = 0;
        Config.mKeepUseHandGun = true;
        Config.mOpenHideDoor = false;
        Config.misdoingChangeGun = false;
        Config.mVipHpPecent = 1;
        Config.mKillNum = 0;
        Config.mVideoRelifeNum = 0;
        Config.mCollectedBoxNum.Clear();

        Resources.UnloadUnusedAssets();
		StartCoroutine (loadScene());
        StartCoroutine(loadMap());
        lormeRel.BulletPool.getInstance().clear();
        // mTips must not be empty: the integer Random.Range excludes its upper bound, so any valid
        // index from 0 to Count-1 can be picked.
        mTipText.text = mTips[Random.Range(0, mTips.Count)];
        Config.mGamePassTime = 0;
        Config.mCameraState = Camera_state.Camera_state_normal;
        Config.mEnableMonsterTrigger = true;
        Config.mLockGameCamer = false;
        Config.mUpdateCivilianMsg = true;
        Config.mKeepUseGun = false;
        Config.mIsUseFreeGun = false;
        Config.mKeepUseGunId = -1;
        Config.faildType = "user quit";
        lormeRel.AudioManager.addClip("player_throw_grenade");
        lormeRel.AudioManager.addClip("explode_grenade1");
        lormeRel.AudioManager.addClip("explode_rocket1");
        if(lormeRel.PlayerData.mIsTeachGame0)
        {
            // The integer Random.Range(1,4) yields 1, 2 or 3, which picks one of three loading
            // sprites.
            teachImage.sprite = Resources.Load<Sprite>("UITexture/" + Config.mResRoottPath + "lorading"+UnityEngine.Random.Range(1,4));
        }
	}

	IEnumerator loadScene() {
        yield return new WaitForEndOfFrame();
		async = SceneManager.LoadSceneAsync ("GameScene");
		// With activation disabled, progress stops at 0.9 until allowSceneActivation is set to
		// true, which is why Update tests for 0.9 and not 1.
		async.allowSceneActivation = false;
		yield return async;
	}

    void Update() {
        if (async != null) {
            // For example, progress 0.45 shows "45%"; the display holds at 90% until Update
            // switches activation on.
            mTxt.text = "" + (int)((async.progress ) * 100) + "%";
            if (async.progress >= 0.9f && mapLoad)
            {
                System.GC.Collect();

                mTxt.text = "100%";
                async.allowSceneActivation = true;
            }
        }

        // req.isDone stays true on every later frame, so misinstanceMap makes sure InstantdMap is
        // started only once.
        if (req != null && req.isDone && !misinstanceMap) {
            misinstanceMap = true;
            StartCoroutine(InstantdMap());
        }
    }

    IEnumerator loadMap() {
        req = Resources.LoadAsync<GameObject>(Config.mLevelData[lormeRel.PlayerData.mCurFightLevel].mPrefab);
        yield return req;
    }

    IEnumerator InstantdMap() {
        mMap = Instantiate((GameObject)req.asset);
        // The map survives the switch to GameScene and stays reachable through Config.mMapObject.
        DontDestroyOnLoad(mMap);
        Config.mMapObject = mMap;
        var ms = mMap.GetComponent<MapScript>();
        ms.ReadScnFile();
        ms.ReadMapFile();
        mMap.SetActive(false);

        yield return new WaitForSeconds(2);
        // If the first teaching game is not done, a cinema is placed under the Canvas and the wait
        // grows by 7.4 seconds, so activation comes at least 9.4 seconds after the prefab loads
        // instead of 2.
        if (!lormeRel.PlayerData.mIsTeachGame0)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/beginCinema_lv0"));
            Transform canvas = GameObject.Find("Canvas").transform;
            obj.transform.parent = canvas;
            ((RectTransform)(obj.transform)).localPosition = Vector2.zero;
            yield return new WaitForSeconds(7.4f);
        }
        mapLoad = true;
        yield return 0;
    }

}
