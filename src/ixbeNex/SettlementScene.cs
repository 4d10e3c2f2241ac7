/*
 * Runs on entering the settlement scene. It clears the object pool, unloads assets, flushes
 * achievements and, if the googleatsave pref exists, saves to the cloud. It then spawns the failed
 * or success screen from Config.mGameState; any other state spawns none.
 */
using UnityEngine;

namespace ixbeNex
{
	public class SettlementScene : MonoBehaviour {

		// Use this for initialization
		void Start () {

			lormeRel.GameObjectPool.getInstance().ClearAll();


			Resources.UnloadUnusedAssets ();


			GoogleGameUtils.flushAchivement();



			if (PlayerPrefs.HasKey ("googleatsave")) 
			
			{
				GoogleGameUtils.SaveToCloud (GoogleGameUtils.autoFileName);
			}


			if(Config.mGameState==Game_State.Game_State_faild){
				Object.Instantiate (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_MissionFaild"));
			}else if(Config.mGameState==Game_State.Game_State_success){
				Object.Instantiate (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_MissionSuccess"));
			}
			
			Config.mRequestIntisAds = true;

		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}
	}
}
