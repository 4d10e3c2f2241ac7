using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// Shortest path (Dijkstra) over a StEvdanorGraph. Set mTarget, call Execute with the start id,
    /// then follow mTarget.mpParent back to the start; a target left without a parent was not
    /// reached.
    /// </summary>
    public static class Pathfinding
    {
        public static StEvdanorPoint mTarget;

        public static void Execute(StEvdanorGraph graph, int startId)
        {
            Dictionary<StEvdanorPoint, float> dist = new Dictionary<StEvdanorPoint, float>();
            List<StEvdanorPoint> open = new List<StEvdanorPoint>();
            foreach (StEvdanorPoint p in graph.mPoints.Values)
            {
                p.mpParent = null;
            }
            if (mTarget != null)
            {
                mTarget.mpParent = null;
            }
            StEvdanorPoint start;
            if (!graph.mPoints.TryGetValue(startId, out start))
            {
                return;
            }
            dist[start] = 0f;
            open.Add(start);
            while (open.Count > 0)
            {
                int best = 0;
                for (int i = 1; i < open.Count; i++)
                {
                    if (dist[open[i]] < dist[open[best]])
                    {
                        best = i;
                    }
                }
                StEvdanorPoint cur = open[best];
                open.RemoveAt(best);
                if (cur == mTarget)
                {
                    return;
                }
                for (int i = 0; i < cur.mLinesOut.Count; i++)
                {
                    StEvdanorLine line = cur.mLinesOut[i];
                    StEvdanorPoint next = line.mTo;
                    // Weights are not negative, so a node already taken (the start included)
                    // is never improved.
                    float d = dist[cur] + line.mDistance;
                    float old;
                    if (!dist.TryGetValue(next, out old))
                    {
                        open.Add(next);
                    }
                    else if (d >= old)
                    {
                        continue;
                    }
                    dist[next] = d;
                    next.mpParent = cur;
                }
            }
        }
    }
}
