/*
 * An editor-only tool for placing path points on a 2D map and linking them. Right-clicks add or
 * remove point objects under this object. Every frame, each pair of points with no "maplayer"
 * collider between them becomes a link in mLines. An IMGUI panel writes those links to a .txt file
 * under StreamingAssets/map, or loads such a file back as points, which the next frame relinks.
 * TriggerParam marks a rectangular trigger area with its monsters, and LineData holds one link.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoadMapData :MonoBehaviour
{
    /// <summary>
    /// Points are keyed by pointIdx, which only grows until a file is loaded and then restarts at
    /// 0; removing a point leaves a gap in the keys.
    /// </summary>
    public Dictionary<int, GameObject> mPoints;
    public int pointIdx = 0;
    public bool mShowPointLine = true;
    public GameObject mapObj = null;
    private int lineidx = 0;
    public string saveFileName = string.Empty;
    public string saveSceneName = string.Empty;

    /// <summary>
    /// Maps each .txt file name in StreamingAssets/map to its full path; it is filled in Start and
    /// again after every export, and one load button is drawn per entry.
    /// </summary>
    private Dictionary<string, string> mFileList;
    public Dictionary<string,string> mScnenFileList = new Dictionary<string, string>();
    /// <summary>
    /// Rebuilt in full by drawLine each frame, keyed 0..n-1 by lineidx, and read by the export
    /// button.
    /// </summary>
    public Dictionary<int, LineData> mLines;
    
    private bool mDisGui = false;           //是否隐藏在uiGui
    private bool mcanexport = false;        //当前是否可以导出文件
    // Use this for initialization
    void Start ()
    {

        // Outside the Windows editor the component removes itself before any dictionary is
        // created, so the per-frame code never gets to run.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            GameObject.DestroyImmediate(this);
            return;
        }
        mPoints = new Dictionary<int, GameObject>();
        
        pointIdx = 0;

        mLines = new Dictionary<int, LineData>();

        mFileList = new Dictionary<string, string>();

        string[] fileNameArray = FileUtils.GetFileListByPath(Application.dataPath + "/StreamingAssets/map");
        // If the folder listing returns null, mFileList stays empty and no load buttons appear.
        if (fileNameArray == null) return;
        foreach (var item in fileNameArray)
        {
            if (item.EndsWith(".txt"))
                mFileList.Add(item, Application.dataPath + "/StreamingAssets/map/" + item);
        }

    }
	
	// Update is called once per frame
	void Update () {



        // True only on the frame the right button goes down, so holding it adds one point rather
        // than one per frame.
        if ((Input.GetMouseButton(1) && Input.GetMouseButtonDown(1)))
        {
            Vector2 vec = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 curMousePos = Camera.main.ScreenToWorldPoint(vec);
            // Depth is zeroed so the distance test below compares only x and y, and a new point
            // sits at z 0.
            curMousePos.z = 0.0f;
            foreach (var item in mPoints)
            {
                Vector3 v = item.Value.transform.position;
                v.z = 0.0f;
                float tmpDis = Vector3.Distance(v, curMousePos);
                // A click within 0.1 world units of an existing point removes that point instead
                // of adding one; returning right after Remove stops the foreach over the changed
                // dictionary and skips drawLine for this frame.
                if (tmpDis <= 0.1f)
                {
                    GameObject.Destroy(item.Value);
                    mPoints.Remove(item.Key);
                    return;
                }
            }

            // Otherwise a mapPoint prefab instance is placed at the cursor as a child of this
            // object, which is why the export can use localPosition.
            GameObject tmpObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/mapPoint")); 
            tmpObj.transform.position = curMousePos;
            tmpObj.transform.parent = this.gameObject.transform;
            mPoints.Add(pointIdx, tmpObj);

            pointIdx++;
        }

        // Links are recomputed every frame, so moving a point or a maplayer collider updates them
        // without extra bookkeeping.
        drawLine();
    }

    void drawLine()
    {
        if (mLines == null) return;
        // mcanexport is false only while drawLine runs, or after one that did not finish; drawLine
        // runs inside Update on the same thread, so the export button refuses then, as no wait ends.
        mcanexport = false;
        // Clearing and resetting lineidx together keeps the link keys at 0..n-1.
        mLines.Clear();
        lineidx = 0;
        foreach (var item in mPoints)
        {
            cheackPointLink(item.Value);
        }
        mcanexport = true;
    }

    void showWindow(int id)
    {

    }

    void OnGUI()
    {
        // Hide and show share one rect; while hidden only the show button is drawn and the rest of
        // the panel is skipped.
        if (!mDisGui && GUI.Button(new Rect(800, 20, 100, 30), "隐藏ui"))
        {
            mDisGui = true;
        }

        if (mDisGui)
        {
            if (GUI.Button(new Rect(800, 20, 100, 30), "显示ui"))
            {
                mDisGui = false;
            }
            return;
        }
        // mPoints stays null until Start has run.
        if (mPoints == null) return;
        // Input is capped at 15 characters; loading a file also sets this field.
        saveFileName= GUI.TextField(new Rect(120, 40, 100, 30), saveFileName, 15);
        if (GUI.Button(new Rect(10, 40, 100, 30), "导出数据"))
        {
            if (!mcanexport)
            {
                Debug.Log("waite");
                return;
            }

            if (saveFileName.Length <= 0)
            {
                Debug.Log("导出失败,没有输入文件名");
                return;
            }
            string str = string.Empty;
            foreach (var item in mLines)
            {
                Vector3 from = item.Value.mObj0.transform.localPosition;
                Vector3 to = item.Value.mObj1.transform.localPosition;

                // Each link is written as "x0,y0:x1,y1;" using local positions, e.g. points at
                // (1,2) and (3,4) give "1,2:3,4". Floats are written with '.' decimals whatever the
                // culture, as loading and MapScript read them.
                str += (from.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
                str += ",";
                str += (from.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                str += ":";
                str += (to.x.ToString(System.Globalization.CultureInfo.InvariantCulture));
                str += ",";
                str += (to.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                str += ";";
            }

            // Drops the trailing ";" left by the loop. With no links there is nothing to write.
            if (str.Length <= 0)
            {
                Debug.Log("导出失败,没有连线");
                return;
            }
            str = str.Substring(0, str.Length - 1);
            Debug.Log("data:" + str);
            FileUtils.WriteFileByStr(Application.dataPath + "/StreamingAssets/map", saveFileName + ".txt", str);
            //刷新数据
            string[] fileNameArray = FileUtils.GetFileListByPath(Application.dataPath + "/StreamingAssets/map");
            mFileList.Clear();
            foreach (var item in fileNameArray)
            {
                if (item.EndsWith(".txt"))
                    mFileList.Add(item, Application.dataPath + "/StreamingAssets/map/" + item);
            }
        }
        int sindex = 0;
        foreach (var item in mFileList)
        {
            string fname = item.Key;

            // Buttons fill columns of six: sindex 7 gives column 1, row 1, so x = 120 and y = 120.
            if (GUI.Button(new Rect(10+110*(sindex/6), 80 + (sindex%6 * 40), 100, 30), "加载:" + fname))
            {
                //去掉文件的后缀名            
                saveFileName = fname.Substring(0, fname.LastIndexOf("."));

                string str = FileUtils.GetTxtFileContent(item.Value);
                string[] strlist = str.Split(';');
                // Loading replaces every current point: the old objects are destroyed at once,
                // both dictionaries are cleared and the key counters reset.
                lineidx = 0;
                pointIdx = 0;
                foreach (var itempoint in mPoints)
                {

                    {
                        GameObject.DestroyImmediate(itempoint.Value);
                    }
                }

                mPoints.Clear();
                mLines.Clear();
                for (int i = 0; i < strlist.Length; i++)
                {
                    // Each link "x0,y0:x1,y1" yields its two end points, so a point shared by
                    // several links appears once per link in the text.
                    string[] linestrlist = strlist[i].Split(':');
                    for (int j = 0; j < linestrlist.Length; j++)
                    {
                        string[] linestrPoints = linestrlist[j].Split(',');

                        // Values are read back as local x and y with z fixed at -2, unlike the z 0
                        // of points added by clicking.
                        Vector3 tmpV = new Vector3(float.Parse(linestrPoints[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(linestrPoints[1], System.Globalization.CultureInfo.InvariantCulture), -2);
                        bool isHavePoint = false;
                        // An end within 0.1 local units of a point already made during this load
                        // is skipped, so shared ends become one point; links are not rebuilt here
                        // but by drawLine on the next frame.
                        foreach (var item2 in mPoints)
                        {
                            float tmpDis = Vector3.Distance(item2.Value.transform.localPosition, tmpV);
                            if (tmpDis <= 0.1f)
                            {
                                isHavePoint = true;
                                break;
                            }
                        }
                        if (isHavePoint) continue;

                        GameObject tmpObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/mapPoint")); 

                        tmpObj.transform.parent = this.gameObject.transform;
                        tmpObj.transform.localPosition = tmpV;
                        mPoints.Add(pointIdx, tmpObj);
                        pointIdx++;
                    }

                }
            }
            sindex++;
            
        }
       
    }

    //更新怪物数据，应用怪物预制的数据到场景摆放的对象
    public void updateMonsterData()
    {
        // Only direct children are scanned, point and trigger objects included; those without
        // MonsterAi are passed over.
        int childCount = this.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform obj = this.transform.GetChild(i);
            MonsterAi mAi = obj.gameObject.GetComponent<MonsterAi>();

            MonsterData mData = obj.gameObject.GetComponent<MonsterData>();


            if (mAi != null)
            {
                
                // The prefab name comes from the placed object's own MonsterData; a name Resources
                // cannot find leaves that child unchanged.
                GameObject predObj = Resources.Load<GameObject>(mData.mPrefableName);

                if (predObj != null)
                {
                    // The prefab is instantiated only to read its MonsterData: just mMoveSpeed is
                    // copied to the placed object, and the copy is destroyed right away.
                    GameObject tmpObj = GameObject.Instantiate(predObj);
                    MonsterData tmpMonsterData = tmpObj.GetComponent<MonsterData>();
                    mData.mMoveSpeed = tmpMonsterData.mMoveSpeed;

                    Debug.Log(mData.mPrefableName + ":"  + tmpMonsterData.mMoveSpeed);
                    DestroyImmediate(tmpObj);
                }
            }
        }
    }

    public void exportSceneData()
    {

    }
    //创建触发器
    public void createTriggerObject()
    {
        // The object is parented to this one with its world position kept, and the tag must
        // already exist in the project's tag list.
        GameObject tmpGO = new GameObject("trigger");
        tmpGO.transform.parent = this.gameObject.transform;
        tmpGO.tag = "editortrigger";
        tmpGO.AddComponent<TriggerParam>();
        

    }
    /// <summary>
    /// For one point, adds a link to every other point that is not yet linked to it in either
    /// direction and has no "maplayer" collider on the straight segment between them. With A, B and
    /// C in the open, A's call adds A-B and A-C, B's adds only B-C, and C's adds none.
    /// </summary>
    void cheackPointLink(GameObject obj)
    {

        foreach (var item in mPoints)
        {

            {

                bool isHave = false;
                foreach (var item2 in mLines)
                {
                    if ((item2.Value.mObj0 == obj && item2.Value.mObj1 == item.Value) 
                        || (item2.Value.mObj1 == obj && item2.Value.mObj0 == item.Value))
                    {
                        isHave = true;
                        break;
                    }
                }
                if (isHave == true) continue;
                if (item.Value != obj)
                {
                    float dis = Vector3.Distance(item.Value.transform.position, obj.transform.position);

                    var dir = item.Value.transform.position - obj.transform.position;
                    LayerMask mask = LayerMask.GetMask("maplayer");
                    // The ray is only as long as the distance, so a collider beyond the other
                    // point does not block the link.
                    RaycastHit2D hit = Physics2D.Raycast(obj.transform.position, dir, dis, mask);
                    if (hit.collider == null)
                    {
                        LineData tmpLD = new LineData();
                        tmpLD.mObj1 = item.Value;
                        tmpLD.mObj0 = obj;
                        tmpLD.mDistance = dis;

                        mLines.Add(lineidx, tmpLD);

                        if (mShowPointLine)
                            Debug.DrawLine(obj.transform.position, item.Value.transform.position, Color.green);
                        lineidx++;
                    }
                }
            }
        }
    }
}
public class TriggerParam : MonoBehaviour
{
    /// <summary>
    /// Serializable lets the gameobj array entries be edited in the Inspector.
    /// </summary>
    [Serializable]
    public class Monster
    {
        public float mShowTime;             //怪物出现的时间
        public GameObject mObject;          //怪物对象
    }
    /// <summary>
    /// A half-extent: the area spans the trigger's x plus or minus max_X, and likewise for max_Y.
    /// </summary>
    [Tooltip("触发怪物区域X的最大值")]
    public float max_X;
    [Tooltip("触发怪物区域Y的最大值")]
    public float max_Y;

    public Monster[] gameobj;
    [Tooltip("触发器触发的次数")]
    public int mTriggerCount = 1;       //触发的次数
    [Tooltip("触发的时间间隔")]
    public float mDelta = 5.0f;          //两次出怪的时间
    /// <summary>
    /// 绘制矩形框
    /// </summary>

    public void drawLine()
    {
        //组成最大边界矩阵
        Vector2 center = transform.position;
        Vector2 start;
        Vector2 end;
        start = Vector2.zero;
        end = Vector2.zero;

        // With center (0,0), max_X 2 and max_Y 1, the edges drawn are top (-2,1)-(2,1), left
        // (-2,1)-(-2,-1), bottom (-2,-1)-(2,-1) and right (2,-1)-(2,1).
        start.x = center.x - max_X;
        start.y = center.y + max_Y;
        end.x = center.x + max_X;
        end.y = center.y + max_Y;

        Debug.DrawLine(start,end, Color.green);

        end.x = center.x - max_X;
        end.y = center.y - max_Y;
        Debug.DrawLine(start, end, Color.green);

        start.x = center.x + max_X;
        start.y = center.y - max_Y;
        Debug.DrawLine(end,start,Color.green);

        end.x = center.x + max_X;
        end.y = center.y + max_Y;
        Debug.DrawLine(start, end, Color.green);

        // The rectangle is drawn even when no monsters are set.
        if (gameobj == null || gameobj.Length<=0) return;

        //绘制触发器到怪物的连线
        for (int i = 0; i < gameobj.Length; i++)
        {
            // Entries without a monster object set are skipped.
            if (gameobj[i] == null || gameobj[i].mObject == null) continue;

            Debug.DrawLine(this.transform.position, gameobj[i].mObject.transform.position, Color.green);

        }


    }

}
/// <summary>
/// One link between two points, built each frame by cheackPointLink and written out by the export
/// button.
/// </summary>
public class LineData
{
    /// <summary>
    /// mObj0 is the point whose cheackPointLink call created the link; mObj1 is the other end.
    /// </summary>
    public GameObject mObj0;
    public GameObject mObj1;
    /// <summary>
    /// World-space distance between the two ends, measured when the link was made.
    /// </summary>
    public float mDistance;
}
