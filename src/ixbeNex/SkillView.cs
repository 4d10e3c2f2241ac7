/*
 * Runs a skill-tree screen for the player's current role, with a normal page and a special page of
 * five skills each. Start finds every widget under the Canvas child by hierarchy path, wires the
 * button callbacks and slides the panels in with DOTween. It then opens the normal page and fills
 * the gold, experience, level, line and point displays. Page and item clicks set mCurView and
 * mCurSelectedIdx, and the refresh methods use that pair to choose which buttons, line images and
 * role skills to read. Spending a point writes the new level to the role, refreshes the screen and
 * plays a Spine effect. The back button tweens everything out and asks UIManager to load the next
 * view once the last tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using lormeRel;

namespace ixbeNex{
    public class SkillView : MonoBehaviour {
	
        /// <summary>
        /// Identifies the page being shown; skill_view_none (-1) is the value before the first
        /// keyPage call, so the first call never hits the early return.
        /// </summary>
        public enum skill_view
        {
            skill_view_none = -1,
            skill_view_special,
            skill_view_normal,
        };

        GameObject mCanvas = null;
        /// <summary>
        /// Starts as none so that the keyPage(normal) call at the end of Start passes its same-page
        /// check and builds the normal page.
        /// </summary>
        skill_view mCurView = skill_view.skill_view_none;
        /// <summary>
        /// Index into mNormalItems or mSpecialItems, depending on mCurView; -1 means nothing is
        /// selected. Every update method that indexes with it assumes an item is selected.
        /// </summary>
        int mCurSelectedIdx;
        PlayerRole mRole = null;
        /// <summary>
        /// List position is the skill index passed to the role, not the order of the button names;
        /// see how the lists are filled in Start.
        /// </summary>
        List<Button> mSpecialItems = new List<Button>();
        List<Button> mNormalItems = new List<Button>();
        Button mNormalPage = null;
        Button mSpecialPage = null;
        Image mSelectedIcon = null;
        /// <summary>
        /// Maps a skill index to the tree-line images that become opaque once that skill has a
        /// level above zero.
        /// </summary>
        Dictionary<int, List<Image>> mNormalLines = new Dictionary<int, List<Image>>();
        Dictionary<int, List<Image>> mSpecialLines = new Dictionary<int, List<Image>>();
        /// <summary>
        /// Created on the first point spent and then reused for every later one.
        /// </summary>
        Spine.Unity.SkeletonGraphic mAddpointEft = null;

        // Use this for initialization
        void Start () {
            // Every later lookup goes through this Canvas child, so Start must run before any
            // other method of this class.
            mCanvas = transform.FindChild ("Canvas").gameObject;
            mRole = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx];

            mNormalPage = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("btn_generic_1").GetComponent<Button> ();
            mSpecialPage = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("btn_assault_1").GetComponent<Button> ();
            mNormalPage.onClick.AddListener (() => { keyPage (skill_view.skill_view_normal); });
            mSpecialPage.onClick.AddListener (() => { keyPage (skill_view.skill_view_special); });

            var normalPanel = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1 (1)");
            var specialPanel = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1");
            var normalPageTrans = mNormalPage.GetComponent<RectTransform> ();
            var specialPageTrans = mSpecialPage.GetComponent<RectTransform> ();
            // Each element is shifted off its resting place first and then tweened back over 0.5
            // s, so it slides in; for example, a panel at x = 100 jumps to -500 and moves back to
            // 100.
            var tmp = normalPageTrans.localPosition;
            tmp.x -= 600;
            normalPageTrans.localPosition = tmp;
            tmp = specialPageTrans.localPosition;
            tmp.x -= 600;
            specialPageTrans.localPosition = tmp;
            tmp = normalPanel.localPosition;
            tmp.x -= 600;
            normalPanel.localPosition = tmp;
            normalPanel.DOLocalMoveX(tmp.x + 600, 0.5f);
            // The targets read the already shifted position and add 600, which brings both page
            // buttons back to where they began.
            normalPageTrans.DOLocalMoveX(normalPageTrans.localPosition.x + 600, 0.5f);
            specialPageTrans.DOLocalMoveX(specialPageTrans.localPosition.x + 600, 0.5f);
            // The bottom detail panel uses the same trick on the vertical axis: it drops by 200
            // and rises back.
            var bott = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_skillbg_4");
            tmp = bott.localPosition;
            tmp.y -= 200;
            bott.localPosition = tmp;
            bott.DOLocalMoveY(tmp.y + 200, 0.5f);
            var item1 = normalPanel.FindChild("btn_skillicon_6").GetComponent<Button>();
            var item2 = normalPanel.FindChild("btn_skillicon_7").GetComponent<Button>();
            var item3 = normalPanel.FindChild("btn_skillicon_8").GetComponent<Button>();
            var item4 = normalPanel.FindChild("btn_skillicon_9").GetComponent<Button>();
            var item5 = normalPanel.FindChild("btn_skillicon_10").GetComponent<Button>();
            mNormalItems.Add (item1);
            mNormalItems.Add (item2);
            // item4 is added before item3, so skill index 2 is btn_skillicon_9 and index 3 is
            // btn_skillicon_8; keep this order in step with the role's skill indexes.
            mNormalItems.Add (item4);
            mNormalItems.Add (item3);
            mNormalItems.Add (item5);
            // Each lambda captures a literal index rather than a loop variable, so every button
            // reports its own list position.
            mNormalItems[0].onClick.AddListener (() => { keyNorItemSelected (0);});
            mNormalItems[1].onClick.AddListener (() => { keyNorItemSelected (1);});
            mNormalItems[2].onClick.AddListener (() => { keyNorItemSelected (2);});
            mNormalItems[3].onClick.AddListener (() => { keyNorItemSelected (3);});
            mNormalItems[4].onClick.AddListener (() => { keyNorItemSelected (4);});
            mSelectedIcon = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("img_skillicon_0").GetComponent<Image> ();
            // The add-point button is only shown or hidden by updateSkillSelected; this handler is
            // its whole click behavior.
            var btnAddPoint = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild("img_points").FindChild("btn_points").GetComponent<Button>();
            btnAddPoint.onClick.AddListener (keyAddPoint);
            var btnBack = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_gold_1").FindChild ("btn_gold_1").GetComponent<Button> ();
            btnBack.onClick.AddListener (keyBack);
            var item6 = specialPanel.FindChild ("btn_skillicon_1").GetComponent<Button> ();
            var item7 = specialPanel.FindChild ("btn_skillicon_2").GetComponent<Button> ();
            var item8 = specialPanel.FindChild ("btn_skillicon_3").GetComponent<Button> ();
            var item9 = specialPanel.FindChild ("btn_skillicon_4").GetComponent<Button> ();
            var item10 = specialPanel.FindChild ("btn_skillicon_5").GetComponent<Button> ();
            mSpecialItems.Add (item6);
            mSpecialItems.Add (item7);
            // As with the normal list, item9 (btn_skillicon_4) comes before item8
            // (btn_skillicon_3), which makes them skill indexes 2 and 3.
            mSpecialItems.Add (item9);
            mSpecialItems.Add (item8);
            mSpecialItems.Add (item10);
            mSpecialItems [0].onClick.AddListener (() => { keySpecialItemSelected (0);});
            mSpecialItems [1].onClick.AddListener (() => { keySpecialItemSelected (1);});
            mSpecialItems [2].onClick.AddListener (() => { keySpecialItemSelected (2);});
            mSpecialItems [3].onClick.AddListener (() => { keySpecialItemSelected (3);});
            mSpecialItems [4].onClick.AddListener (() => { keySpecialItemSelected (4);});

            // Keys 0 to 4 must all exist, because updateLineState indexes this dictionary for
            // every skill index.
            mNormalLines.Add (0, new List<Image> ());
            mNormalLines.Add (1, new List<Image> ());
            mNormalLines.Add (2, new List<Image> ());
            mNormalLines.Add (3, new List<Image> ());
            mNormalLines.Add (4, new List<Image> ());
            // Skill 0's "line" is the panel background image itself, so learning skill 0 makes the
            // whole normal panel opaque.
            mNormalLines[0].Add (normalPanel.GetComponent<Image>());
            mNormalLines[1].Add (normalPanel.FindChild("img_skil_3").GetComponent<Image>());
            mNormalLines[1].Add (normalPanel.FindChild("img_skil_5").GetComponent<Image>());
            mNormalLines[2].Add (normalPanel.FindChild("img_skil_7").GetComponent<Image>());
            mNormalLines[3].Add (normalPanel.FindChild("img_skil_4").GetComponent<Image>());
            mNormalLines[3].Add (normalPanel.FindChild("img_skil_6").GetComponent<Image>());
            mNormalLines[4].Add (normalPanel.FindChild("img_skil_8").GetComponent<Image>());
        
            mSpecialLines.Add (0, new List<Image> ());
            mSpecialLines.Add (1, new List<Image> ());
            mSpecialLines.Add (2, new List<Image> ());
            mSpecialLines.Add (3, new List<Image> ());
            mSpecialLines.Add (4, new List<Image> ());
            // The special tree maps different image names to each skill; skill 3 owns five line
            // images and skill 4 owns img_skil_2.
            mSpecialLines[0].Add (specialPanel.GetComponent<Image>());
            mSpecialLines[1].Add (specialPanel.FindChild("img_skil_3").GetComponent<Image>());
            mSpecialLines[1].Add (specialPanel.FindChild("img_skil_5").GetComponent<Image>());
            mSpecialLines[2].Add (specialPanel.FindChild("img_skil_4").GetComponent<Image>());
            mSpecialLines[2].Add (specialPanel.FindChild("img_skil_6").GetComponent<Image>());
            mSpecialLines[3].Add (specialPanel.FindChild("img_skil_7").GetComponent<Image>());
            mSpecialLines[3].Add (specialPanel.FindChild("img_skil_8").GetComponent<Image>());
            mSpecialLines[3].Add (specialPanel.FindChild("img_skil_9").GetComponent<Image>());
            mSpecialLines[3].Add (specialPanel.FindChild("img_skil_10").GetComponent<Image>());
            mSpecialLines[3].Add (specialPanel.FindChild("img_skil_11").GetComponent<Image>());
            mSpecialLines[4].Add (specialPanel.FindChild("img_skil_2").GetComponent<Image>());
            var bg1 = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_skillbg_2").GetComponent<RectTransform>();
            var bg2 = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
            var bg3 = mCanvas.transform.FindChild("img_role").GetComponent<RectTransform>();
            // The top bars and the role portrait move up by 100 and then tween down to their
            // resting place, the reverse of the bottom panel.
            var tmp2 = bg1.localPosition;
            tmp2.y += 100;
            bg1.localPosition = tmp2;
            tmp2 = bg2.localPosition;
            tmp2.y += 100;
            bg2.localPosition = tmp2;
            tmp2 = bg3.localPosition;
            tmp2.y += 100;
            bg3.localPosition = tmp2;
            bg1.DOLocalMoveY(bg1.localPosition.y - 100, 0.5f);
            bg2.DOLocalMoveY(bg2.localPosition.y - 100, 0.5f);
            bg3.DOLocalMoveY(bg3.localPosition.y - 100, 0.5f);
            
            // Opening the normal page here also selects its first item, which fills the detail
            // panel before the other displays are drawn.
            keyPage (skill_view.skill_view_normal);
            updateGold ();
            updateExp ();
            updateLevel ();
            updateLineState ();
            updateSkillpointNum ();
        }

        /// <summary>
        /// Switches pages: clears the old highlight, recolors the two tab buttons (the active one
        /// white, the other grey), selects item 0 of the new page, and shows only that page's
        /// panel. Clicking the tab that is already active does nothing.
        /// </summary>
        public void keyPage(skill_view viewidx)
        {
            if (mCurView == viewidx)
                return;
            // The highlight is cleared through the list of the page being left, because
            // mCurSelectedIdx still indexes that list at this point.
            if (mCurSelectedIdx != -1) {
                if (mCurView == skill_view.skill_view_normal)
                    mNormalItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (false);
                else
                    mSpecialItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (false);
                // Reset before keyNorItemSelected or keySpecialItemSelected runs, so they don't
                // try to clear an edge in the new page's list using the old index.
                mCurSelectedIdx = -1;
            }
            mCurView = viewidx;
            if (mCurView == skill_view.skill_view_normal) {
                var img = mNormalPage.GetComponent<Image> ();
                img.color = Color.white;
                var img2 = mSpecialPage.GetComponent<Image> ();
                img2.color = new Color(0.5f,0.5f,0.5f);
                // Select item 0 before showing the panel, so the detail panel and add-point button
                // already match the new page.
                keyNorItemSelected (0);
                mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1 (1)").gameObject.SetActive (true);
                mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1").gameObject.SetActive (false);
            } else {
                var img = mNormalPage.GetComponent<Image> ();
                img.color = new Color(0.5f,0.5f,0.5f);
                var img2 = mSpecialPage.GetComponent<Image> ();
                img2.color = Color.white;
                keySpecialItemSelected (0);
                mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1 (1)").gameObject.SetActive (false);
                mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1").gameObject.SetActive (true);
            }
            // Lines and item labels are redrawn only for the current page, because both methods
            // branch on mCurView.
            updateLineState ();
            updateSkillItemState ();
            Camera.main.SendMessage ("playClickSound");
        }

        /// <summary>
        /// Moves the "edage" highlight to item idx on the normal page, then refreshes the detail
        /// panel. It relies on mCurView already being normal, since updateSkillSelected reads its
        /// skill data through mCurView.
        /// </summary>
        public void keyNorItemSelected(int idx)
        {
            if (mCurSelectedIdx != -1) {
                mNormalItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (false);
            }

            mCurSelectedIdx = idx;
            mNormalItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (true);
            updateSkillSelected ();
            Camera.main.SendMessage ("playClickSound");
        }

        /// <summary>
        /// Same as keyNorItemSelected, but for the special page's buttons.
        /// </summary>
        public void keySpecialItemSelected(int idx)
        {
            if (mCurSelectedIdx != -1) {
                mSpecialItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (false);
            }

            mCurSelectedIdx = idx;
            mSpecialItems [mCurSelectedIdx].transform.FindChild ("edage").gameObject.SetActive (true);
            updateSkillSelected ();
            Camera.main.SendMessage ("playClickSound");
        }

        /// <summary>
        /// Makes the line images of each learned skill fully opaque. It only raises alpha and never
        /// lowers it, so a line stays lit until the images are reset by something else.
        /// </summary>
        public void updateLineState()
        {
            if (mCurView == skill_view.skill_view_normal) {
                for (int i=0; i<5; i++) {
                    // A skill counts as learned when its level is above zero; for example, levels
                    // {1,0,2,0,0} light the lines of skills 0 and 2.
                    if (mRole.getNormalSkillLevel (i) > 0) {
                        for(int j=0;j<mNormalLines[i].Count;j++)
                        {
                            Color color = mNormalLines [i] [j].color;
                            color.a = 1;
                            mNormalLines [i] [j].color = color;
                        }
                    }
                }
            } else {
                for (int i=0; i<5; i++) {
                    if (mRole.getSpecialSkillLevel (i) > 0) {
                        for(int j=0;j<mSpecialLines[i].Count;j++)
                        {
                            Color color = mSpecialLines [i] [j].color;
                            color.a = 1;
                            mSpecialLines [i] [j].color = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each learned skill on the current page, sets the button's normal tint to white and
        /// shows its level as text; unlearned skills only have their level text hidden, and their
        /// tint is left as it was.
        /// </summary>
        public void updateSkillItemState()
        {
            if (mCurView == skill_view.skill_view_normal) {
                for (int i=0; i<5; i++) {
                    var text = mNormalItems [i].transform.FindChild ("txt_skillicon_1").GetComponent<Text> ();
                    if (mRole.getNormalSkillLevel (i) > 0) {
                        var colors = mNormalItems [i].colors;
                        colors.normalColor = Color.white;
                        mNormalItems [i].colors = colors;
                        // Adding the level to string.Empty turns the int into text; level 3 shows
                        // "3".
                        text.text = string.Empty + mRole.getNormalSkillLevel (i);
                        text.gameObject.SetActive (true);
                    } else {
                        text.gameObject.SetActive (false);
                    }
                }
            } else {
                for (int i=0; i<5; i++) {
                    var text = mSpecialItems [i].transform.FindChild ("txt_skillicon_1").GetComponent<Text> ();
                    if (mRole.getSpecialSkillLevel (i) > 0) {
                        var colors = mSpecialItems [i].colors;
                        colors.normalColor = Color.white;
                        mSpecialItems [i].colors = colors;
                        text.text = string.Empty + mRole.getSpecialSkillLevel (i);
                        text.gameObject.SetActive (true);
                    } else {
                        text.gameObject.SetActive (false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the bottom panel for the selected skill: its icon, its description, and its
        /// current and next-level values. It then decides whether the add-point button is visible,
        /// which is the only place the max-level and prerequisite rules are applied.
        /// </summary>
        public void updateSkillSelected()
        {
            var btnAdd =  mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild("img_points").FindChild("btn_points").GetComponent<Button>();
            if (mCurView == skill_view.skill_view_normal) {
                mSelectedIcon.sprite = mNormalItems [mCurSelectedIdx].GetComponent<Image> ().sprite;
                structSkill skillItem = mRole.getNormalSkill (mCurSelectedIdx);
                var desText = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1").GetComponent<Text> ();
                desText.text = skillItem.mDescrib2;
                var des2Text = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1 (2)").GetComponent<Text> ();
                var des3Text = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1 (1)").GetComponent<Text> ();
                des2Text.text = "Cur:"+mRole.getNormalSkillDesData(mCurSelectedIdx);
                // The "Next" text asks for data at the current level plus one; it is hidden again
                // below when the skill is already at its maximum level.
                des3Text.text = "Next:"+mRole.getNormalSkillDesDataByLevel(mCurSelectedIdx,mRole.getNormalSkillLevel(mCurSelectedIdx)+1);
                des3Text.gameObject.SetActive(true);

                // Prerequisites are checked only while the skill is unlearned (level 0); once it
                // has a level, further points need only a free point and room below mMaxLevel.
                bool canCanUpgrade = true;
                if (mRole.getNormalSkillLevel (mCurSelectedIdx) == 0) {
                    for (int i=0; i<skillItem.mlockList.Count; i++) {
                        // mlockList and mlockListLevel are parallel lists: entry i names a
                        // required skill id and the level it must reach. On this page, negative
                        // ids and the skill's own id are skipped.
                        if (skillItem.mlockList [i] >= 0 && skillItem.mlockList [i] != skillItem.mId) {
                            // The upgrade is blocked if a required skill is not open or is below
                            // its required level; for example, needing id 7 at level 2 while skill
                            // 7 is at level 1 blocks the upgrade.
                            if (!mRole.cheachSkillIsOpen (skillItem.mlockList [i]) || mRole.getSkillLevel (skillItem.mlockList [i]) < skillItem.mlockListLevel [i]) {
                                canCanUpgrade = false;
                                break;
                            }
                        }
                    }
                }
                if(mRole.getNormalSkillLevel(mCurSelectedIdx)>=skillItem.mMaxLevel)
                {
                    des3Text.gameObject.SetActive(false);
                }
                // Hidden when any one of three things holds: the skill is at max level, the role
                // has no points left, or a prerequisite is unmet.
                if(mRole.getNormalSkillLevel(mCurSelectedIdx)>=skillItem.mMaxLevel || mRole.SkillPoint<=0 || canCanUpgrade == false)
                {
                    btnAdd.gameObject.SetActive(false);
                }else
                {
                    btnAdd.gameObject.SetActive(true);
                }
            } 
            else {
                mSelectedIcon.sprite = mSpecialItems [mCurSelectedIdx].GetComponent<Image> ().sprite;
                structSkill skillItem = mRole.getSpecialSkill (mCurSelectedIdx);
                var desText = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1").GetComponent<Text> ();
                desText.text = skillItem.mDescrib2;
                var des2Text = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1 (2)").GetComponent<Text> ();
                var des3Text = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild ("txt_skillbg_1 (1)").GetComponent<Text> ();
                des2Text.text = "Cur:"+mRole.getSpecialSkillDesData(mCurSelectedIdx);
                des3Text.text = "Next:"+mRole.getSpecialSkillDesDataByLevel(mCurSelectedIdx,mRole.getSpecialSkillLevel(mCurSelectedIdx)+1);
                des3Text.gameObject.SetActive(true);

                bool canCanUpgrade = true;
                if (mRole.getSpecialSkillLevel (mCurSelectedIdx) == 0) {
                    for (int i=0; i<skillItem.mlockList.Count; i++) {
                        // On the special page every mlockList entry is checked, with no skipping
                        // of negative ids or the skill's own id.
                        if (!mRole.cheachSkillIsOpen (skillItem.mlockList [i]) || mRole.getSkillLevel (skillItem.mlockList [i]) < skillItem.mlockListLevel [i]) {
                            canCanUpgrade = false;
                            break;
                        }
                    }
                }
                if(mRole.getSpecialSkillLevel(mCurSelectedIdx)>=skillItem.mMaxLevel)
                {
                    des3Text.gameObject.SetActive(false);
                }
                if(mRole.getSpecialSkillLevel(mCurSelectedIdx)>=skillItem.mMaxLevel || mRole.SkillPoint<=0 || canCanUpgrade == false)
                {
                    btnAdd.gameObject.SetActive(false);
                }else
                {
                    btnAdd.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Spends one point on the selected skill of the current page. This handler itself checks
        /// only the point count; max level and prerequisites are enforced by updateSkillSelected
        /// showing or hiding the button.
        /// </summary>
        public void keyAddPoint()
        {
            if (mRole.SkillPoint <= 0)
                return;
            if (mCurView == skill_view.skill_view_normal) {
                // The level is raised by reading the current level and writing it back plus one;
                // the new level is not checked against mMaxLevel here.
                mRole.setNormalSkillLevel (mCurSelectedIdx, mRole.getNormalSkillLevel (mCurSelectedIdx) + 1);
                mRole.SkillPoint -= 1;
            } else {
                mRole.setSpecialSkillLevel (mCurSelectedIdx, mRole.getSpecialSkillLevel (mCurSelectedIdx) + 1);
                mRole.SkillPoint -= 1;
            }
            // Refresh the detail panel first, so the add-point button hides right away when this
            // point reaches max level or spends the last point.
            updateSkillSelected ();
            updateSkillpointNum ();
            updateLineState ();
            updateSkillItemState ();
            // The effect prefab is loaded and parented to the canvas only once; later points reuse
            // the same SkeletonGraphic.
            if (mAddpointEft == null) {
                GameObject go = Object.Instantiate (Resources.Load<GameObject> ("Prefabs/ui_skillOpen"));
                mAddpointEft = go.GetComponent<Spine.Unity.SkeletonGraphic> ();
                mAddpointEft.rectTransform.parent = mCanvas.GetComponent<RectTransform> ();
            }
            // Calling Initialize(true) on the existing effect rebuilds the skeleton, so it plays
            // again for every point spent.
            mAddpointEft.Initialize (true);
            Vector2 pos = Vector2.zero;
            if (mCurView == skill_view.skill_view_normal) {
                // The button's world position is taken as a Vector2, dropping z.
                pos = mNormalItems [mCurSelectedIdx].GetComponent<RectTransform> ().position;
            } else {
                pos = mSpecialItems [mCurSelectedIdx].GetComponent<RectTransform> ().position;
            }
            // The fixed offsets turn that world position into the effect's local position; for
            // example, a button at (600, 300) puts the effect at local (120, 30).
            pos.x -= 480;
            pos.y -= 270;
            mAddpointEft.rectTransform.localPosition = pos;
            Camera.main.SendMessage ("playeSound", "ui_addSkill");
        }
        public void updateSkillpointNum()
        {
            // Shows the role's unspent skill points, read fresh from the role on each call.
            var text = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skillbg_4").FindChild("img_points").FindChild("txt_points").GetComponent<Text>();
            text.text = string.Empty + mRole.SkillPoint;
        }

        public void updateGold()
        {
            var data = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_gold_1").FindChild ("txt_strength_1 (1)").GetComponent<Text> ();
            data.text = string.Empty + PlayerData.Gold;
        }
        public void updateExp()
        {
            Image img = mCanvas.transform.FindChild ("img_role").FindChild ("role_blood_2").GetComponent<Image> ();
            // The bar fills by the ratio of experience to the amount needed for the next level;
            // for example, 30 out of 120 gives a fill of 0.25. Both values are cast to float so
            // the division is not done in integers.
            img.fillAmount = (float)(PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].Experience) / (float)(PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].nextLevelExp ());
        }

        public void updateLevel()
        {
            var data = mCanvas.transform.FindChild ("img_role").FindChild ("txt_lv_1").GetComponent<Text> ();
            // The stored level is shown plus one, so a stored level of 0 reads "LV. 1".
            data.text = "LV. " + (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].Level+1);
        }

        /// <summary>
        /// Tells UIManager that the city view comes next, then starts the exit animation; the view
        /// itself is loaded only when that animation finishes.
        /// </summary>
        public void keyBack ()
        {
            UIManager mngr = Camera.main.GetComponent<UIManager> ();
            mngr.setNextView (ui_view.ui_view_city);
            actionExit ();
            Camera.main.SendMessage ("playClickSound");
        }

        /// <summary>
        /// Runs the slide-in in reverse: it tweens every panel off screen from its current position
        /// over 0.5 s. All tweens share the same duration, so the callback on the last one fires
        /// once the whole screen has moved away.
        /// </summary>
        private void actionExit ()
        {
            // Turning off the EventSystem stops any further clicks from reaching this screen while
            // it animates out.
            GameObject.Find("EventSystem").SetActive(false);
            var normalPanel = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1 (1)");
            var specialPanel = mCanvas.transform.FindChild ("img_skillbg_1").FindChild ("img_skil_1");
            var normalPageTrans = mNormalPage.GetComponent<RectTransform> ();
            var specialPageTrans = mSpecialPage.GetComponent<RectTransform> ();
            var tmp = normalPageTrans.localPosition;
            var tmp2 = specialPageTrans.localPosition;
            var tmp3 = normalPanel.localPosition;
            var tmp4 = specialPanel.localPosition;
            // The exit distances (900 for the panels, 700 for the tabs) are larger than the 600
            // used on entry, so the elements end further left than where they started.
            normalPanel.DOLocalMoveX(tmp3.x - 900, 0.5f);
            specialPanel.DOLocalMoveX(tmp4.x - 900, 0.5f);
            normalPageTrans.DOLocalMoveX(tmp.x - 700, 0.5f);
            specialPageTrans.DOLocalMoveX(tmp2.x - 700, 0.5f);
            var bott = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_skillbg_4");
            tmp = bott.localPosition;
            bott.DOLocalMoveY(tmp.y - 200, 0.5f);
            var bg1 = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_skillbg_2").GetComponent<RectTransform>();
            var bg2 = mCanvas.transform.FindChild("img_skillbg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
            var bg3 = mCanvas.transform.FindChild("img_role").GetComponent<RectTransform>();
            tmp = bg1.localPosition;
            tmp2 = bg2.localPosition;
            tmp3 = bg3.localPosition;
            bg1.DOLocalMoveY(tmp.y + 100, 0.5f);
            bg2.DOLocalMoveY(tmp2.y + 100, 0.5f);
            // Only this tween carries the completion callback; it has the same 0.5 s duration as
            // the others, so they all finish together.
            bg3.DOLocalMoveY(tmp3.y + 100, 0.5f).OnComplete(actionExitCallBack);
        }
        /// <summary>
        /// Called when the exit tween completes; it makes UIManager load the view chosen earlier by
        /// setNextView.
        /// </summary>
        private void actionExitCallBack ()
        {
            UIManager mngr = Camera.main.GetComponent<UIManager> ();
            mngr.loadView ();
        }
    }
}
