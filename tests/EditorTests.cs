using System;
using System.Globalization;
using System.IO;
using System.Linq;
using lormeRel;
using UnityEngine;
using Xunit;

public class EditorTests
{
    static int Points(string show) => show.Split('\n').Count(l => l.Trim().StartsWith("mapPoint(Clone)"));

    [Fact]
    public void J39_RightClicksPlaceWaypointsTheExportReadsBackThroughMapScriptAndLoads()
    {
        // a name no level uses (the field takes 15 characters); the file goes beside the levels' maps
        string name = "j39_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        string file = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "map", name + ".txt");
        try
        {
            // Screen (x, y) is world ((x - 480) / 100, (y - 270) / 100); the map's bounds start at (0, 0).
            // Two points below-left of the map, two inside; the fifth is placed and removed again.
            string output = GameRun.Launch(GameRun.NewDataDir(),
                "mouse 1 100 100\nframes 2\nmouse 1 300 100\nframes 2\nmouse 1 600 400\nframes 2\nmouse 1 800 400\nframes 2\n" +
                "mouse 1 800 200\nframes 2\nmouse 1 800 200\nframes 2\nshow map\ntype " + name + "\ngui 导出数据\nframes 2\n" +
                "mouse 1 100 100\nframes 2\nmouse 1 600 400\nframes 2\nshow map\ngui 加载:" + name + ".txt\nframes 2\nshow map\ngui 导出数据\nframes 1\n", "--editor");

            Assert.Contains("[scene] MapEditor", output);
            string[] shows = output.Split("> show map");
            Assert.Equal(4, Points(shows[1]));
            Assert.Equal(2, Points(shows[2]));
            Assert.Equal(4, Points(shows[3]));   // loaded back from the file
            // exported again after the load: the same links
            string[] data = output.Split('\n').Where(l => l.StartsWith("data:")).ToArray();
            Assert.Equal(2, data.Length);
            Assert.Equal(data[0], data[1]);

            // The game's reader: the map's edge blocks the links across it, so two segments, four directed lines.
            Engine.Init(GameRun.NewDataDir(), AppContext.BaseDirectory, false);
            Config.StreamingAssetsPath = Application.dataPath + "/StreamingAssets/";
            var go = new GameObject("map");
            go.AddComponent<EdgeCollider2D>();
            MapScript ms = go.AddComponent<MapScript>();
            ms.mapfile = name + ".txt";
            // on a phone set to a comma culture too
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { ms.ReadMapFile(); } finally { CultureInfo.CurrentCulture = culture; }
            StEvdanorGraph graph = ms.getGraph;
            Assert.Equal(4, graph.mPoints.Count);
            Assert.All(graph.mPoints.Values, p => Assert.Single(p.mLinesOut));
            StEvdanorPoint inside = graph.mPoints.Values.Single(p => Vector2.Distance(p.mVec2, new Vector2(1.2f, 1.3f)) < 0.01f);
            Assert.Equal(new Vector2(3.2f, 1.3f), inside.mLinesOut[0].mTo.mVec2, (a, b) => Vector2.Distance(a, b) < 0.01f);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
