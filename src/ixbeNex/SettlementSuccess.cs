/*
 * Builds the level-cleared screen and applies its rewards. Start grades the level's three star
 * tasks and turns the number passed into a grade and gold and experience multipliers, then credits
 * the player, fills in the canvas and saves. The presentation then runs as a callback chain: the
 * title tween reveals the score image, the score tween calls showLight, the button fade calls
 * openBox, each box animation's completion rolls a drop in boxOpenCompelete, and closing the
 * reward dialog either opens the next box or ends in resumeTouch. Input stays off from the end of
 * Start until resumeTouch re-enables the EventSystem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using Spine.Unity;
using Spine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    // 游戏结束界面
    public class SettlementSuccess : MonoBehaviour
    {
        /// <summary>
        /// Root of every UI lookup by child name; it is set in Start and needed by every later
        /// callback.
        /// </summary>
        private GameObject mCanvas;
        /// <summary>
        /// Flattened box ids with one entry per collected box, so counts {2:3, 5:1} become [2, 2,
        /// 2, 5]; openBox walks this list in order.
        /// </summary>
        private List<int> mCollectedBoxIds = new List<int>();
        /// <summary>
        /// Position in mCollectedBoxIds of the next box to open; openBox advances it and
        /// sellDialogExit compares it with the count to decide whether boxes remain.
        /// </summary>
        private int mBoxOpenIdx;
        /// <summary>
        /// Box-opening animation, created by the first openBox, reused for later boxes, and
        /// destroyed once the last box's dialog closes.
        /// </summary>
        private SkeletonGraphic mOpenBoxAnima;
        /// <summary>
        /// Config key of the box being opened, read by boxOpenCompelete to find its drop table; -1
        /// when none is pending.
        /// </summary>
        private int mCurOpenedBoxIdx = -1;
        /// <summary>
        /// EventSystem, disabled at the end of Start so the screen takes no input while animations
        /// and boxes play; only resumeTouch turns it back on.
        /// </summary>
        private GameObject mEVnetSystem;
        /// <summary>
        /// Main camera's audio source, used for the box-opening sound.
        /// </summary>
        private AudioSource mAudioSource;
        /// <summary>
        /// Set when this clear unlocks level 3 or 5 and PlayerPrefs has no "rate" key; resumeTouch
        /// consumes it once.
        /// </summary>
        private bool showRate;
        // Use this for initialization
        void Start()
        {
            // With music off, only this object's own AudioSource is stopped; the camera's source
            // is still fetched below for the box sound.
            if (!Config.mMusicEnable)
            {
                GetComponent<AudioSource>().Stop();
            }
            mAudioSource = Camera.main.GetComponent<AudioSource>();
            mCanvas = transform.FindChild("Canvas").gameObject;
            androidMethd.onMissionSuccess(Config.mLevelData[PlayerData.mCurFightLevel].mName);
            RectTransform title = mCanvas.transform.FindChild("Title").GetComponent<RectTransform>();
            Vector3 pos = title.localPosition;
            // The title is moved 175 units up and tweened back to its layout position over 0.5 s,
            // so it slides in from above. On completion it calls actionInComplete, which reveals
            // the score image.
            pos.y += 175;
            title.localPosition = pos;
            Tweener t = title.DOLocalMoveY(pos.y - 175, 0.5f);
            t.OnComplete(actionInComplete);

            RectTransform npc = mCanvas.transform.FindChild("npc").GetComponent<RectTransform>();
            Vector3 pos2 = npc.localPosition;
            // The npc gets the same entrance, starting 300 units to the left.
            pos2.x -= 300;
            npc.localPosition = pos2;
            t = npc.DOLocalMoveX(pos2.x + 300, 0.5f);

            LevelData curLevelData = Config.mLevelData[PlayerData.mCurFightLevel];
            // Progress advances only for type 0 levels, and only when the cleared level is the
            // furthest one opened, so replaying an earlier level leaves OpenedLevel alone.
            // Example: OpenedLevel 2 and mCurFightLevel 2 raise OpenedLevel to 3, which also sets
            // showRate if no "rate" key is stored.
            if (curLevelData.mType == 0 && PlayerData.OpenedLevel == PlayerData.mCurFightLevel)
            {
                PlayerData.OpenedLevel++;
                PlayerData.setAvhiveValue((int)achive.achiveType_passLevel,PlayerData.OpenedLevel);
                if (PlayerData.OpenedLevel == 3 || PlayerData.OpenedLevel == 5)
                {
                    if (!PlayerPrefs.HasKey("rate"))
                    {
                        showRate = true;
                    }
                }
            }
            // Only level index 4 records the rescued-civilian count, and only when it beats the
            // stored achievement value.
            if (PlayerData.mCurFightLevel == 4 && Config.mSaveCivilianNum > PlayerData.getAchiveValues((int)achive.achiveType_saveCivi))
            {
                PlayerData.setAvhiveValue((int)achive.achiveType_saveCivi, Config.mSaveCivilianNum);
            }
            // Level of the role in use, read before experience is added; it drives both reward
            // formulas below.
            int curUserRoleLv = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;
            //显示达成的星星
            int[] notDoneTaskIds = new int[] { -1, -1, -1 };
            // n counts the star slots filled so far. Passed tasks take slots first, so
            // achievements are always listed before failures.
            int n = 0;
            for (int i = 0; i < 3; i++)
            {
                // Each of the level's three task ids selects a star task. On success, that task's
                // flag in PlayerData.mStarNum is set to 1; this code never clears it, so a star
                // earned on an earlier run stays.
                levelStarTast t1 = Config.mStarTasks[curLevelData.mTaskIds[i]];
                bool suc = false;
                switch ((star_task_type)t1.mType)
                {
                    case star_task_type.star_task_type_passLevel:
                        PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                        suc = true;
                        break;
                    case star_task_type.star_task_type_savecivilianNum:
                        if (Config.mSaveCivilianNum >= t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                    case star_task_type.star_task_type_hpPecent:
                        // mHpPecnet is multiplied by 100 before the comparison, so a stored 0.8
                        // meets a task value of 80.
                        if (Config.mHpPecnet * 100 >= t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                    case star_task_type.star_task_typ_monsterpass:
                        if (Config.mPassedMonsterNum >= t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                    case star_task_type.star_task_type_opendoor:
                        if (Config.mOpenHideDoor)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                   case star_task_type.star_task_usehandgun:
                        if (Config.mKeepUseHandGun)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;

                   case star_task_type.star_task_type_gettargetnum:
                        int totalNum = 0;
                        // Counts of every collected item type are summed, and the task passes once
                        // that total reaches its value.
                        foreach (var k in Config.mCollectionNum)
                        {
                            totalNum += k.Value;
                        }
                        if (t1.mValue <= totalNum)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                   case star_task_type.star_task_type_viphp:
                        if (Config.mVipHpPecent * 100 >= t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                   case star_task_type.star_task_type_useappointedGun:
                        // Passes only when Config.mKeepUseGunId equals the task value exactly.
                        if (Config.mKeepUseGunId == t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                   case star_task_type.star_task_type_timelimite:
                        // Pass time is truncated to an int before the comparison, so 60.9 meets a
                        // limit of 60.
                        if ((int)Config.mGamePassTime <= t1.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            suc = true;
                        }
                        break;
                    default:break;
                }

                // Slot n picks the star and text rather than task index i, which packs passed
                // tasks to the front.
                Image star = mCanvas.transform.FindChild("star" + n).GetComponent<Image>();
               
                if (suc) 
                {
                    Text taskDesc = mCanvas.transform.FindChild("task" + n).GetComponent<Text>();
                    taskDesc.text = t1.mDescrib;

                    star.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star");
                    star.rectTransform.localScale = Vector3.zero;
                    Tweener s1 = star.rectTransform.DOScale(1.2f, 0.2f);
                    Tweener s2 = star.rectTransform.DOScale(1, 0.1f);
                    // Stars pop one after another. Slot n grows from 0 to 1.2 over 0.2 s starting
                    // at 0.2 + 0.3n s, then settles to 1 over 0.1 s starting 0.2 s later; for
                    // example, slot 1 grows from 0.5 to 0.7 s and settles by 0.8 s.
                    s2.SetDelay(0.2f + n * 0.3f + 0.2f);
                    s1.SetDelay(0.2f + n * 0.3f);
                    n++;
                }
                else
                {
                    // A failed task is shown only after all passed ones.
                    notDoneTaskIds[i] = t1.mId;
                }
            }
            // Number of passed tasks (0 to 3), saved before n advances again; it selects the
            // rewards and the grade.
            int starNumOffset = n;
            // Fills the remaining slots with failed tasks, looked up again in Config.mStarTasks by
            // their mId, using the second star sprite and no animation. Example: tasks 0 and 2
            // pass and 1 fails, so the slots show task 0, task 2, then task 1.
            for (int i = 0; i < 3; i++)
            {
                if (notDoneTaskIds[i] >= 0)
                {
                    levelStarTast t1 = Config.mStarTasks[notDoneTaskIds[i]];
                    Image star = mCanvas.transform.FindChild("star" + n).GetComponent<Image>();
                    Text taskDesc = mCanvas.transform.FindChild("task" + n).GetComponent<Text>();
                    taskDesc.text = t1.mDescrib;
                    star.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star2");
                    n++;
                }
            }
            #region 结算游戏
            float goldRate = 1.0f;
            float expRate = 1.0f;
            // Gold bonus is +40% for three stars, +20% for two, and none otherwise.
            if (starNumOffset >= 3)
            {
                goldRate = 1 + 0.4f;
            }
            else if (starNumOffset >= 2)
            {
                goldRate = 1 + 0.2f;
            }
            int scoreType=0; //S:5-SSS,4-SS,3-S,2-A,1-B,0-C

            //给分数，按达成的目标数
            if (starNumOffset >= 3 && Config.mGamePassTime <= curLevelData.mTimeLimit * 0.8f)
            {
                // Grade 5 needs all three stars and a pass time at most 80% of the level's time
                // limit, such as 80 or less for a limit of 100. The other branches give 4, 3, 2 or
                // 1 by star count with smaller experience bonuses, so scoreType always ends up
                // from 1 to 5.
                scoreType = 5;
                expRate = 1 + 0.4f;
            }
            else if (starNumOffset >= 3)
            {
                scoreType = 4;
                expRate = 1 + 0.2f;
            }
            else if (starNumOffset >= 2)
            {
                scoreType = 3;
                expRate = 1 + 0.1f;
            }
            else if (starNumOffset >= 1)
            {
                scoreType = 2;
                expRate = 1 + 0.05f;
            }
            else
            {
                scoreType = 1;
            }
            // Only type 0 levels store the grade, keyed by the level's mId, and pass it to
            // androidMethd.onEvent.
            if (curLevelData.mType == 0)
            {
                PlayerData.mLevelScore[curLevelData.mId] = scoreType;
                androidMethd.onEvent(Config.mLevelData[PlayerData.mCurFightLevel].mName + ":score", "score," + scoreType);
            }
            // Gold is goldRate × (Gold + GoldCoe × role level), truncated. Example: Gold 100,
            // GoldCoe 10, level 5 and three stars give 1.4 × 150 = 210.
            int resultAddGold = (int)(goldRate * (curLevelData.Gold + curLevelData.GoldCoe * curUserRoleLv));
            // Experience grows with the cube of the role level. ExpNum 50, ExpNumCoe 2, level 5
            // and grade 4 give 1.2 × (50 + 125 × 2) = 360.
            int resultAddExp = (int)(expRate * (curLevelData.ExpNum + (curUserRoleLv * curUserRoleLv * curUserRoleLv) * curLevelData.ExpNumCoe));
            PlayerData.Gold += resultAddGold;
            PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].addExp(resultAddExp);


            androidMethd.onPurchase("Cash", resultAddGold, 0);



            Text txtLv = mCanvas.transform.FindChild("level").GetComponent<Text>();
            // The displayed level is the stored Level plus one, read after addExp so that a level
            // gained from this clear appears.
            txtLv.text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
            // The fill is current experience over nextLevelExp(); the float cast keeps integer
            // division from flooring it to 0.
            float exppecent = (float)(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience) / PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
            Image imgExp = mCanvas.transform.FindChild("exppecent").GetComponent<Image>();
            imgExp.fillAmount = exppecent;
            Text txtGold = mCanvas.transform.FindChild("gold_num").GetComponent<Text>();
            txtGold.text = "x " + resultAddGold;

            //查看达成装备数
            Text txtBoxNum = mCanvas.transform.FindChild("boxNum").GetComponent<Text>();
            int totalBoxNum = 0;
            // Builds the box list and the total in the same pass.
            foreach (var pair in Config.mCollectedBoxNum)
            {
                totalBoxNum += pair.Value;
                for (int i = 0; i < pair.Value; i++)
                {
                    mCollectedBoxIds.Add(pair.Key);
                }
            }

            // While mIsTeachGame0 is false and no boxes were found, one box with id 0 is still
            // added, so such a clear always ends with a box.
            if (!PlayerData.mIsTeachGame0 && totalBoxNum==0)
            {
                totalBoxNum = 1;
                mCollectedBoxIds.Add(0);
            }
            txtBoxNum.text = "X " + totalBoxNum;

            Image imgScore = mCanvas.transform.FindChild("score").GetComponent<Image>();
            string[] textArray = {"settle_img_e",
                                 "settle_img_d",
                                 "settle_img_c",
                                 "settle_img_b",
                                 "settle_img_a", 
                                 "settle_img_s"};
            // scoreType indexes textArray directly, so 5 loads settle_img_s and 1 loads
            // settle_img_d.
            imgScore.sprite = Resources.Load<Sprite>("UITexture/settle/" + textArray[scoreType]);
            // The score image starts at 2.5× its scale and slams down to 0.8 between 0.7 s and 1.0
            // s with InQuint easing. At 1.0 s it snaps to 1 within 0.05 s while shaking for 0.2 s,
            // and the end of the slam calls showLight.
            imgScore.rectTransform.localScale *= 2.5f;
            Tweener tscore = imgScore.rectTransform.DOScale(0.8f, 0.3f);
            Tweener tscore1 = imgScore.rectTransform.DOScale(1f, 0.05f);
            Tweener tscore2 = imgScore.rectTransform.DOShakePosition(0.2f, 5, 10, 90, false, true);
            tscore.SetDelay(0.7f);
            tscore1.SetDelay(1f);
            tscore2.SetDelay(1f);
            tscore.SetEase(Ease.InQuint);
            tscore.OnComplete(showLight);
            // Hidden until actionInComplete activates it once the title arrives.
            imgScore.gameObject.SetActive(false);

            Image imgLight = mCanvas.transform.FindChild("light").GetComponent<Image>();
            // Rotates the light 180° per second; 1,000,000 linear one-second loops keep it turning
            // while the screen is up. It stays hidden until showLight.
            Tweener t2 = imgLight.rectTransform.DOBlendableRotateBy(new Vector3(0, 0, 180), 1, RotateMode.Fast);
            t2.SetLoops(1000000);
            t2.SetEase(Ease.Linear);
            imgLight.gameObject.SetActive(false);


            // Both buttons are hidden so the player cannot leave before the grade appears;
            // showLight reveals them.
            mCanvas.transform.FindChild("btn_back").gameObject.SetActive(false);
            mCanvas.transform.FindChild("btn_next").gameObject.SetActive(false);

            #endregion

            // Found by object name, so an object named EventSystem must exist in the scene.
            mEVnetSystem = GameObject.Find("EventSystem").gameObject;
            mEVnetSystem.SetActive(false);

            // Persists progress, stars, grade, gold and experience before any box opens;
            // boxOpenCompelete saves again after each drop.
            PlayerData.savtoFile();

        }
        /// <summary>
        /// Shows the light and both buttons at zero alpha, fades the buttons to full over 1 s, and
        /// opens the first box when the next button's fade ends. The buttons are visible here, but
        /// input stays off until resumeTouch.
        /// </summary>
        void showLight()
        {
            mCanvas.transform.FindChild("light").gameObject.SetActive(true);
            GameObject btn_back = mCanvas.transform.FindChild("btn_back").gameObject;
            GameObject btn_next = mCanvas.transform.FindChild("btn_next").gameObject;
            btn_back.SetActive(true);
            btn_next.SetActive(true);
            Image imgBtnBack = btn_back.GetComponent<Image>();
            Image imgBtnNext = btn_next.GetComponent<Image>();
            Color c= imgBtnBack.color;
            Color c2 = imgBtnNext.color;
            c.a = 0;c2.a = 0;
            imgBtnBack.color = c;imgBtnNext.color = c2;
            imgBtnBack.DOFade(1, 1);
            Tweener t = imgBtnNext.DOFade(1, 1);
            t.OnComplete(openBox);
        }

        void openBox()
        {
            // With no boxes, goes straight to restoring input.
            if (mCollectedBoxIds.Count <= 0)
            {
                resumeTouch();
                return;
            }
            int curShowBoxIdx = mCollectedBoxIds[mBoxOpenIdx];
            // The animation object is created once, centred on the canvas, and reused for later
            // boxes.
            if (mOpenBoxAnima == null)
            {
                GameObject go=GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI_openbox"));
                SkeletonGraphic skele = go.GetComponent<SkeletonGraphic>();
                skele.rectTransform.parent = mCanvas.transform;
                skele.rectTransform.localPosition = Vector3.zero;
                mOpenBoxAnima = skele;
                
            }
            
            
            // Initialize(true) rebuilds the skeleton so the opening animation plays again from its
            // start; its Complete event then runs boxOpenCompelete.
            mOpenBoxAnima.Initialize(true);
            mOpenBoxAnima.AnimationState.Complete += boxOpenCompelete;

            // Stores the box's config key for the completion handler and advances the list
            // position before the animation ends.
            mCurOpenedBoxIdx = curShowBoxIdx;
            mBoxOpenIdx++;
            AudioManager.playAudio(mAudioSource, "ui_openStrongbox");
        }

        private void boxOpenCompelete(TrackEntry entry)
        {
            structBox sBox = Config.mBox[mCurOpenedBoxIdx];
            // Unity's integer Random.Range excludes its max, so the roll is 1 to 99. The loop
            // picks the first drop type whose running weight sum reaches the roll: weights {50,
            // 30, 20} and roll 65 give sums 50 then 80, so index 1. If no sum reaches the roll,
            // index 0 is kept.
            int curRdm = UnityEngine.Random.Range(1, 100);
            int curOffset=0;
            int dropTypeIdx = 0;
            for(int i=0;i<sBox.mDropTypeRdm.Length;i++)
            {
                curOffset += sBox.mDropTypeRdm[i];
                if (curOffset >= curRdm)
                {
                    dropTypeIdx = i;
                    break;
                }
            }

            curOffset = 0;
            // The reward dialog is created before the drop is known; each branch fills in its
            // icon, name or item data.
            GameObject go = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_equipbox 1");
            go = GameObject.Instantiate(go);
            SellDialog dialog = go.GetComponent<SellDialog>();

            PROP_ITEM dropType = (PROP_ITEM)sBox.mDropType[dropTypeIdx];
            // While mIsTeachGame0 is false, the drop is forced to a gun.
            if (!PlayerData.mIsTeachGame0)
            {
                dropType = PROP_ITEM.PROP_ITEM_GUN;
            }
            int addNum = 0;
            if (dropType == PROP_ITEM.PROP_ITEM_BULLET)
            {
                // Counts from Random.Range run from min up to max minus one.
                addNum = UnityEngine.Random.Range(sBox.minBulletNum, sBox.maxBulletNum);
                dialog.setIcon(Resources.Load<Sprite>("UITexture/ammo_1"));
                if (Config.resType == res_Location.res_Location_cht)
                {
                    dialog.setName("子彈數 +" + addNum);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    dialog.setName("子彈数 +" + addNum);
                }
                else
                {
                    dialog.setName("BuletNum +" + addNum);
                }
                
                dialog.DisSell();
                PlayerRole curUsed = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
                // Bullets go to every occupied weapon slot of the role in use, where -1 marks an
                // empty slot.
                for (int i = 0; i < 3; i++)
                {
                    if (curUsed.mCurUsedWeapon[i] == -1)
                    {
                        continue;
                    }
                    playerWeapon pw = PlayerData.getWeaponByGetIdx(curUsed.mCurUsedWeapon[i]);
                    pw.BulletNum += addNum;
                }

            }
            else if (dropType == PROP_ITEM.PROP_ITEM_MONEY)
            {
                addNum = UnityEngine.Random.Range(sBox.minGoldNum, sBox.maxGoldNum);
                dialog.setIcon(Resources.Load<Sprite>("UITexture/gold_1"));
                if (Config.resType == res_Location.res_Location_cht)
                {
                    dialog.setName("現金 +" + addNum);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    dialog.setName("现金 +" + addNum);
                }
                else
                {
                    dialog.setName("Cash +" + addNum);
                }
                dialog.DisSell();
                PlayerData.Gold += addNum;
            }
            else if (dropType == PROP_ITEM.PROP_ITEM_GUN)
            {
                // Uses the same weighted roll over the weapon weights. dropWpIdx stays -1 when no
                // running sum reaches the roll, and then no weapon is added.
                int curRdm2 = UnityEngine.Random.Range(1, 100);
                int dropWpIdx=-1;
                for (int i = 0; i < sBox.mWpsRdm.Length; i++)
                {
                    curOffset += sBox.mWpsRdm[i];
                    if (curOffset >= curRdm2)
                    {
                        dropWpIdx = i;
                        break;
                    }
                }
                if (!PlayerData.mIsTeachGame0)
                {
                    // While mIsTeachGame0 is false, the box always yields weapon id 4 with selling
                    // disabled.
                    dropWpIdx = 0;
                }
                if (dropWpIdx >= 0)
                {
                    playerWeapon addWeapon=null;
                    if (!PlayerData.mIsTeachGame0)
                    {
                        addWeapon = PlayerData.addWeapon(4);
                        dialog.disSell = true;   //首次不给卖出功能
                    }
                    else
                    {
                        addWeapon = PlayerData.addWeapon(sBox.mDropWps[dropWpIdx]);
                    }
                
                    androidMethd.onPurchase(addWeapon.getWpData().mName, 1, 0);
                    androidMethd.onEvent("getWeapon", "name,"+addWeapon.getWpData().mName + ";des,openbox;level," + PlayerData.mCurFightLevel);
                    mCurOpenedBoxIdx = -1;
                    dialog.wpData = addWeapon;
                }

            }
            else if (dropType == PROP_ITEM.PROP_ITEM_EQUIP)
            {
                // Equipment uses its own weighted roll over mEpsRdm with a separate running sum.
                int curRdm2 = UnityEngine.Random.Range(1, 100);
                int curOffset2 = 0;
                int dropEpsIdx=-1;
                for (int i = 0; i < sBox.mEpsRdm.Length; i++)
                {
                    curOffset2 += sBox.mEpsRdm[i];
                    if (curOffset2 >= curRdm2)
                    {
                        dropEpsIdx = i;
                        break;
                    }
                }

                playerEquip addEquip = PlayerData.addEquip(sBox.mDropEps[dropEpsIdx]);
                mCurOpenedBoxIdx = -1;
                dialog.eqpData = addEquip;


                androidMethd.onPurchase(addEquip.getEquipData().mName, 1, 0);
                androidMethd.onEvent("getEquip", "name,"+addEquip.getEquipData().mName + ";des,openbox;level," + PlayerData.mCurFightLevel);

            }
            else
            {
                // The remaining drop types share one count range; HP, Bomb1 and Bomb2 are each
                // added to their own PlayerData counter.
                addNum = UnityEngine.Random.Range(sBox.minNormalNum, sBox.maxNormalNum);
                if (dropType == PROP_ITEM.PROP_ITEM_HP)
                {
                    dialog.setIcon(Resources.Load<Sprite>("UITexture/blood_1"));
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        dialog.setName("血包 +" + addNum);
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        dialog.setName("血包 +" + addNum);
                    }
                    else
                    {
                        dialog.setName("HP +" + addNum);
                    }
                    PlayerData.HpNum += addNum;
                }
                else if (dropType == PROP_ITEM.PROP_ITEM_BOMB1)
                {
                    dialog.setIcon(Resources.Load<Sprite>("UITexture/bom_1"));
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        dialog.setName("手榴彈 +" + addNum);
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        dialog.setName("手榴弹 +" + addNum);
                    }
                    else
                    {
                        dialog.setName("Grenade +" + addNum);
                    }
                    
                    PlayerData.Bomb1 += addNum;
                }
                else if (dropType == PROP_ITEM.PROP_ITEM_BOMB2)
                {
                    dialog.setIcon(Resources.Load<Sprite>("UITexture/bom_2"));
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        dialog.setName("減速彈 +" + addNum);
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        dialog.setName("减速弹 +" + addNum);
                    }
                    else
                    {
                        dialog.setName("Cryo Grenade +" + addNum);
                    }
                    
                    PlayerData.Bomb2 += addNum;
                }
                dialog.DisSell();
            }

            //通过第一关给出装备
            if (!PlayerData.mIsTeachGame0)
            {
                PlayerData.mIsTeachGame0 = true;
                //获得宝箱,通知
                androidMethd.onEvent("teach-compelteLevel", "param,1");
            }
            
            // Closing the dialog drives the loop: sellDialogExit either opens the next box or
            // finishes.
            dialog.mExitCallback = sellDialogExit;

            // Saves after every drop, so rewards already granted persist even if the screen is
            // left early.
            PlayerData.savtoFile();
        }

        private void sellDialogExit(bool issell)
        {
            // mBoxOpenIdx was advanced in openBox, so reaching the count means the last box's
            // dialog has just closed. The canvas is then tweened to its parent's origin over 0.2 s
            // before input returns, and the shared animation object is destroyed.
            if (mBoxOpenIdx >= mCollectedBoxIds.Count)
            {
                Tweener t = mCanvas.transform.DOLocalMove(Vector3.zero, 0.2f);
                t.OnComplete(resumeTouch);
                GameObject.Destroy(mOpenBoxAnima.gameObject);
            }
            else
            {
                openBox();
            }
        }

        void resumeTouch()
        {
            // Last step of the chain. Input comes back, and the UI_appraise prefab is created at
            // most once per screen because showRate is cleared first.
            mEVnetSystem.SetActive(true);
            if (showRate)
            {
                showRate = false;
                GameObject go = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_appraise");
                GameObject.Instantiate(go);
            }
        }

        void actionInComplete()
        {
            // Runs when the title finishes sliding in; activating the score image makes its
            // delayed entrance tweens visible.
            mCanvas.transform.FindChild("score").gameObject.SetActive(true);
        }
        // Update is called once per frame
        void Update()
        {
        }

        public void keyBack()
        {
            // Both buttons play the click sound through SendMessage to the main camera and return
            // to UIScene.
            Camera.main.SendMessage("playClickSound");
            SceneManager.LoadScene("UIScene");
        }

        public void keyNext()
        {
            Camera.main.SendMessage("playClickSound");
            SceneManager.LoadScene("UIScene");
        }
    }
}
