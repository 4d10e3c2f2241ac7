/*
 * Keeps a single full-screen view instantiated from Resources and swaps it on request. Start picks
 * the first view: the main view by default, otherwise the city view, or next_PrefabView when it
 * has been set; that static is then cleared. Callers set a target with setNextView and then call
 * loadView, which destroys the previous view, frees unused assets, instantiates the matching
 * prefab and consumes the target.
 */
using UnityEngine;

namespace ixbeNex
{
	/**
	 * UIView最高类
	 * */ 
	public class UIManager : MonoBehaviour
	{
		private GameObject 		mViewObject;
		private ui_view 	    mCurView = ui_view.ui_view_none;
		private ui_view 	    mNextView = ui_view.ui_view_mian;
		[HideInInspector]
		public static ui_view   next_PrefabView = ui_view.ui_view_none;

		void Start ()
		{
			if(Config.mGameState != Game_State.Game_State_none)
			{
				mNextView = ui_view.ui_view_city;

				if(next_PrefabView != ui_view.ui_view_none)
				{
					mNextView = next_PrefabView;
				}
			}
				
			next_PrefabView = ui_view.ui_view_none;
			loadView();
		}

		public void setNextView(ui_view view)
		{
			mNextView = view;
		}

		public ui_view NextView
		{
			get { return mNextView; }
		}

		public void loadView()
		{
			// Once a view is loaded the target is none, so repeated loadView calls do nothing
			// until setNextView is called again.
			if(mNextView == ui_view.ui_view_none)
			{
				return;
			}

			if(mViewObject != null)
			{
				GameObject.Destroy(mViewObject);

				Resources.UnloadUnusedAssets();
			}

			// Most prefabs live under Config.mResRoottPath, but the start cinema is loaded from
			// Prefabs directly. A value with no case instantiates nothing yet is still recorded as
			// current.
			switch(mNextView)
			{
				case ui_view.ui_view_city:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_city")) as GameObject);
					break;
				case ui_view.ui_view_equip:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_equip")) as GameObject);
					break;
				case ui_view.ui_view_upgrade:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_upgrade")) as GameObject);
					break;
				case ui_view.ui_view_skill:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_skill")) as GameObject);
					break;
				case ui_view.ui_view_shop:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_shop2")) as GameObject);
					break;
				case ui_view.ui_view_mian:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_MianView")) as GameObject);
					break;
				case ui_view.ui_view_startcinema:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+"UI_StartCinema")) as GameObject);
					break;
				case ui_view.ui_view_arsenal:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_arsenal")) as GameObject);
					break;
				case ui_view.ui_view_achive:
					mViewObject = (GameObject.Instantiate(Resources.Load("Prefabs/"+Config.mResRoottPath+"UI_Achivement")) as GameObject);
					break;
			}

			mCurView = mNextView;
			mNextView = ui_view.ui_view_none;
		}

		void Update () {
		
		}
	}

}
