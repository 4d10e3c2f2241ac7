using UnityEngine;
using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// A directed edge of the waypoint graph.
    /// </summary>
    public class StEvdanorLine
    {
        public StEvdanorPoint mTo;
        public float mDistance;
    }

    /// <summary>
    /// A waypoint in the map object's local coordinates. mpParent is the previous node on the
    /// path left by Pathfinding.Execute.
    /// </summary>
    public class StEvdanorPoint
    {
        public int mId;
        public Vector2 mVec2;
        public StEvdanorGraph mGraph;
        public List<StEvdanorLine> mLinesOut = new List<StEvdanorLine>();
        public StEvdanorPoint mpParent;

        public StEvdanorPoint()
        {
        }

        public StEvdanorPoint(float x, float y)
        {
            mVec2 = new Vector2(x, y);
        }

        /// <summary>
        /// Drops the links and the parent so the point can be put into the graph again.
        /// </summary>
        public void reset()
        {
            mLinesOut.Clear();
            mpParent = null;
        }
    }

    /// <summary>
    /// The waypoint graph of one map, read from the map file by MapScript. Ids below mSrcPointNum
    /// are the map's own points; the ones above are temporary points of the role, monsters and
    /// civilians, added and removed while they search.
    /// </summary>
    public class StEvdanorGraph
    {
        public Dictionary<int, StEvdanorPoint> mPoints = new Dictionary<int, StEvdanorPoint>();
        public int mMaxPoibtId = -1;
        public int mSrcPointNum;
        public float mMaxDistance;

        /// <summary>
        /// An id already held by another point moves the new point to the next free id, so two
        /// temporary points never share one.
        /// </summary>
        public void addPoint(StEvdanorPoint p)
        {
            while (mPoints.ContainsKey(p.mId) && mPoints[p.mId] != p)
            {
                p.mId++;
            }
            mPoints[p.mId] = p;
            if (p.mId > mMaxPoibtId)
            {
                mMaxPoibtId = p.mId;
            }
        }

        /// <summary>
        /// Removes the point and every line into or out of it.
        /// </summary>
        public void deltPoint(int id)
        {
            StEvdanorPoint p;
            if (!mPoints.TryGetValue(id, out p))
            {
                return;
            }
            mPoints.Remove(id);
            foreach (StEvdanorPoint other in mPoints.Values)
            {
                other.mLinesOut.RemoveAll(l => l.mTo == p);
            }
        }

        public StEvdanorPoint cheakRepeatPoint(float x, float y)
        {
            foreach (StEvdanorPoint p in mPoints.Values)
            {
                if (p.mVec2.x == x && p.mVec2.y == y)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// lineId is the map file's numbering of the edges; nothing reads it.
        /// </summary>
        public void AddLine(StEvdanorPoint from, StEvdanorPoint to, float distance, int lineId)
        {
            StEvdanorLine line = new StEvdanorLine();
            line.mTo = to;
            line.mDistance = distance;
            from.mLinesOut.Add(line);
        }

        /// <summary>
        /// Links the two points both ways when nothing on the "maplayer" layer lies between them,
        /// as the map editor does (LoadMapData). mapObject turns graph coordinates into world ones.
        /// </summary>
        public bool cheackPointCanLink(StEvdanorPoint p, StEvdanorPoint target, GameObject mapObject)
        {
            Vector2 mapPos = mapObject.transform.position;
            Vector2 from = p.mVec2 + mapPos;
            Vector2 dir = target.mVec2 - p.mVec2;
            float dis = dir.magnitude;
            RaycastHit2D hit = Physics2D.Raycast(from, dir, dis, LayerMask.GetMask("maplayer"));
            if (hit.collider != null)
            {
                return false;
            }
            AddLine(p, target, dis, 0);
            AddLine(target, p, dis, 0);
            return true;
        }
    }
}
