/*
 * Finds routes between two points over a set of LineOrientation segments and returns each route as
 * a list of corner points. SearchPaths checks the line names and narrows the lines by mode through
 * GetUsableLines. It then either returns a direct two-point route or runs DFS_TwoWards. That
 * search grows partial routes level by level forward from the start line and backward from the end
 * line. GetStartPaths and GetEndPaths find crossing lines, and CanPass_S and CanPass_N drop
 * crossings that cannot be continued. Geometry rests on IsPathCross, a segment intersection test
 * with 2 units of slack, and IsSyntropy, a dot-product direction test, while MaxTime and the Skip
 * flags are instance settings read during every search.
 */
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelbeLio.Module.RoutePlan
{
    /// <summary>
    /// Holds only configuration (MaxTime and the three Skip flags); all search state lives in
    /// locals of DFS_TwoWards, so an instance keeps no route data between SearchPaths calls.
    /// </summary>
    public class RouteAlgorithm
    {
        /// <summary>
        /// Time budget for one DFS_TwoWards call. The deadline is fixed once to now plus this
        /// value, so with the default 50000 ms the search stops after 50 seconds and yields an
        /// empty list.
        /// </summary>
        public TimeSpan MaxTime { get; set; } = TimeSpan.FromMilliseconds(50000);

        /// <summary>
        /// When true, IsNeedLessPath refuses any LineType 1 line as a next step unless it is the
        /// line of the search's far goal.
        /// </summary>
        public bool SkipStorageLine { get; set; }

        /// <summary>
        /// Same rule as SkipStorageLine, applied to LineType 2 lines.
        /// </summary>
        public bool SkipChargeLine { get; set; }

        /// <summary>
        /// Same rule, applied to LineType 3 lines.
        /// </summary>
        public bool SkipStandByLine { get; set; }

        /// <summary>
        /// Returns true with at least one route in allPaths, or false with an empty list; every
        /// exception is caught, so failure shows only through the return value. Pick and Drop
        /// modes, and a start and end on the same named line, skip the search and yield the single
        /// route [startPt, endPt]. Lines are looked up by Name with FirstOrDefault, so with
        /// duplicate names the first in allLines is used.
        /// </summary>
        public bool SearchPaths(Point startPt, Point endPt, List<LineOrientation> allLines,
            out List<List<Point>> allPaths, string startLineName, string endLineName, string mode)
        {
            try
            {
                // Assigned first so the out parameter holds an empty list on every early false
                // return.
                allPaths = new List<List<Point>>();

                //传入空巷道则结束
                if (startLineName == "" || endLineName == "")
                {
                    return false;
                }

                var startLine = allLines.Where(x => x.Name == startLineName).FirstOrDefault();
                var endLine = allLines.Where(x => x.Name == endLineName).FirstOrDefault();

                //是否含有异常空巷道
                if (startLine == null || endLine == null)
                {
                    return false;
                }

                //获取可用道路
                var allUsableLines = GetUsableLines(allLines, startLine, endLine, mode);
                //初始化点
                Path start = new Path { Line = startLine, StartPt = startPt, Floor = 0 };
                // Both roots start at Floor 0; Floor counts the crossings taken from each end and
                // is what DFS_TwoWards uses to handle one level at a time. Usable lines are
                // computed before the mode check, so Pick and Drop still run GetUsableLines.
                Path end = new Path { Line = endLine, StartPt = endPt, Floor = 0 };


                //拿货下饭的单路线算法
                if (mode=="Pick"||mode=="Drop")
                {
                    // Pick and Drop go straight from point to point without consulting the lines
                    // at all.
                    allPaths = new List<List<Point>>
                    {
                        new List<Point>
                        {
                            startPt,endPt
                        }
                    };
                    return true;
                }

                //出库口和入库口是同一条道路则直接返回
                if (startLineName.Equals(endLineName))
                {
                    allPaths = new List<List<Point>>
                    {
                        new List<Point>
                        {
                            startPt,endPt
                        }
                    };
                    return true;
                }

                //双向深搜
                var realPath = DFS_TwoWards(start, end, allUsableLines, mode);

                //没搜索到足够合理的路径
                if (realPath == null || realPath.Count == 0)
                {
                    // An empty result means the time budget ran out, both frontiers died out, or
                    // an exception was swallowed inside DFS_TwoWards.
                    return false;
                }

                foreach (var path in realPath)
                {
                    List<Point> stepPath = new List<Point>();

                    foreach (var p in path)
                    {
                        // Each node contributes the point where its line was reached, cast to int
                        // on both axes before comparison.
                        Point point = new Point((int)p.StartPt.X, (int)p.StartPt.Y);
                        // A point is skipped when a kept point lies within 2 units on both axes.
                        // For example, with (100,50) kept, (101,48) is dropped but (103,50) is
                        // kept.
                        var resps = stepPath.Where(c => Math.Abs(c.X - point.X) <= 2 && Math.Abs(c.Y - point.Y) <= 2).ToList();
                        if (resps == null || resps.Count == 0)
                        {
                            stepPath.Add(point);
                        }
                    }

                    stepPath = stepPath.Distinct().ToList();
                    allPaths.Add(stepPath);
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception, such as a null allLines reaching the LINQ calls, ends in an empty
                // result and false.
                allPaths = new List<List<Point>>();
                return false;
            }
        }

        /// <summary>
        /// Expands partial routes from both ends in lockstep levels. Each pass of the outer loop
        /// takes every queued start-side node of the current Floor, then every end-side node of its
        /// current Floor, and stores each extended route as a separate copy. After the pass it
        /// returns the first kind of match found: if only the start side has newest routes, those
        /// ending on the end line; the mirror case for the end side; otherwise joins where a
        /// start-side and end-side node share a line per IsLineIntersect. Empty on timeout,
        /// exhaustion or exception.
        /// </summary>
        private List<List<Path>> DFS_TwoWards(Path sPath, Path ePath, List<LineOrientation> allLines, string mode)
        {
            // Queues of nodes still to expand. Children of Floor n+1 are queued behind all Floor n
            // nodes, which the Peek checks below rely on to spot the end of a level.
            Queue<Path> startPaths = new Queue<Path>();
            Queue<Path> endPaths = new Queue<Path>();
            // startPathLsts and endPathLsts hold the routes that reached the newest level on each
            // side; ePathLsts holds the end-side ones reversed so they run toward the end point
            // like start-side routes.
            List<List<Path>> startPathLsts = new List<List<Path>>();
            List<List<Path>> ePathLsts = new List<List<Path>>();
            // Filled only immediately before a return, so it is empty on every other exit.
            List<List<Path>> realPathLst = new List<List<Path>>();
            List<List<Path>> endPathLsts = new List<List<Path>>();

            // Every route ever built on each side, as independent copies; a route reaching Floor f
            // has f+1 nodes, one per level from the root.
            List<List<Path>> tempStart = new List<List<Path>>();
            List<List<Path>> tempEnd = new List<List<Path>>();
            // Working route for the node being expanded; it may be the very list stored in
            // tempStart or tempEnd, so it is only extended temporarily and then restored.
            List<Path> testPath = new List<Path>();
            List<Path> testPath2 = new List<Path>();

            try
            {
                startPaths.Enqueue(sPath);
                endPaths.Enqueue(ePath);

                // Floor of the level each side is processing; both begin at 0 to match the roots.
                int sFloor = 0;
                int eFloor = 0;

                // Despite its name this is the deadline, fixed once per call and rechecked by the
                // outer loop and both inner loops.
                DateTime StartTime = DateTime.Now.Add(MaxTime);
                // Runs while either side has nodes left; a side whose queue empties simply stops
                // adding routes.
                while ((startPaths.Count > 0 || endPaths.Count > 0) && DateTime.Now < StartTime)
                {
                    // Recreated each pass, so these counters count only within one level: the k-th
                    // node of a level on a given line continues the k-th recorded route ending on
                    // that line, relying on nodes being queued in the same order their routes were
                    // added to tempStart.
                    List<ChosePath> sChosePaths = new List<ChosePath>();
                    List<ChosePath> eChosePaths = new List<ChosePath>();

                    while (startPaths.Count > 0 && DateTime.Now < StartTime)
                    {
                        // A next-level node at the head of the queue ends this side's turn: sFloor
                        // advances so the next pass accepts that level, and control passes to the
                        // end side.
                        int TempFloor = startPaths.Peek().Floor;

                        if (TempFloor != sFloor)
                        {
                            sFloor = TempFloor;
                            break;
                        }

                        // sFloor is reassigned from the node, which matches the peeked value
                        // checked above.
                        var sTempPath = startPaths.Dequeue();
                        sFloor = sTempPath.Floor;
                        Path prePath;

                        // With no recorded routes at the newest level, as for the root, the node
                        // is appended to the working route directly.
                        if (startPathLsts == null || startPathLsts.Count == 0)
                        {
                            testPath.Add(sTempPath);
                        }
                        else
                        {
                            // Finds the recorded routes ending at this node: length sFloor+1 and
                            // last line equal to the node's line. Several can match when the same
                            // line was reached through different crossings.
                            var tempPaths = tempStart.Where(c => c.Count == sFloor + 1 && c.Last().Line.Equals(sTempPath.Line)).ToList();

                            if (tempPaths.Count == 1)
                            {
                                testPath = tempPaths.FirstOrDefault();
                            }
                            else if (tempPaths.Count > 1)
                            {
                                // The first node on this line in the level takes matching route 0;
                                // each later node on the same line advances Index by one, so two
                                // nodes on line L with two routes ending on L take routes 0 and 1.
                                if (sChosePaths.Count == 0)
                                {
                                    testPath = tempPaths.FirstOrDefault();
                                    sChosePaths.Add(new ChosePath { LastLineName = sTempPath.LineName, Index = 0 });
                                }
                                else
                                {
                                    var choses = sChosePaths.Find(x => x.LastLineName == sTempPath.LineName);

                                    if (choses == null)
                                    {
                                        testPath = tempPaths.FirstOrDefault();
                                        sChosePaths.Add(new ChosePath { LastLineName = sTempPath.LineName, Index = 0 });
                                    }
                                    else
                                    {
                                        //同一线路的下一条历史路径
                                        choses.Index++;
                                        testPath = tempPaths[choses.Index];
                                    }
                                }
                            }
                        }

                        // The predecessor is the working route's node one Floor shallower, whose
                        // line GetStartPaths must not step back onto; at Floor 0 there is none and
                        // prePath is null.
                        prePath = testPath != null && testPath.Count > 0 ? testPath.FirstOrDefault(x => x.Floor == sTempPath.Floor - 1) : null;
                        // The end root is passed as the goal, which exempts its line from the Skip
                        // filters.
                        var res = GetStartPaths(sTempPath, ePath, prePath, allLines, mode);

                        if (res.Count == 0)
                        {
                            continue;
                        }

                        foreach (var r in res)
                        {
                            startPaths.Enqueue(r);
                            // Each child is appended, the whole route copied into tempStart, and
                            // the child removed again, so the working route ends the loop
                            // unchanged and every sibling gets its own copy of the shared prefix.
                            testPath.Add(r);

                            List<Path> TempLst = new List<Path>();
                            testPath.ForEach(c => { TempLst.Add(c); });
                            tempStart.Add(TempLst);
                            testPath.RemoveAt(testPath.Count - 1);
                        }

                        // Recomputed after every node so it always lists all routes reaching the
                        // next level found so far.
                        startPathLsts = tempStart.Where(c => c.Last().Floor == sFloor + 1).ToList();
                    }

                    // Mirror of the start-side loop, growing routes backward from the end point
                    // with GetEndPaths and the start root as the far goal.
                    while (endPaths.Count > 0 && DateTime.Now < StartTime)
                    {
                        int TempFloor = endPaths.Peek().Floor;

                        if (TempFloor != eFloor)
                        {
                            eFloor = TempFloor;
                            break;
                        }

                        var eTempPath = endPaths.Dequeue();
                        eFloor = eTempPath.Floor;
                        Path prePath;

                        if (endPathLsts == null || endPathLsts.Count == 0)
                        {
                            testPath2.Add(eTempPath);
                        }
                        else
                        {
                            // Same matching rule as on the start side, applied to tempEnd with
                            // eFloor.
                            var tempPaths2 = tempEnd.Where(c => c.Count == eFloor + 1 && c.Last().Line.Equals(eTempPath.Line)).ToList();

                            if (tempPaths2.Count == 1)
                            {
                                testPath2 = tempPaths2.FirstOrDefault();
                            }
                            else if (tempPaths2.Count > 1)
                            {
                                if (eChosePaths.Count == 0)
                                {
                                    testPath2 = tempPaths2.FirstOrDefault();
                                    eChosePaths.Add(new ChosePath { LastLineName = eTempPath.LineName, Index = 0 });
                                }
                                else
                                {
                                    var choses = eChosePaths.Find(x => x.LastLineName == eTempPath.LineName);

                                    if (choses == null)
                                    {
                                        testPath2 = tempPaths2.FirstOrDefault();
                                        eChosePaths.Add(new ChosePath { LastLineName = eTempPath.LineName, Index = 0 });
                                    }
                                    else
                                    {
                                        //同一线路的下一条历史路径
                                        choses.Index++;
                                        testPath2 = tempPaths2[choses.Index];
                                    }
                                }
                            }
                        }

                        // The predecessor here is the node one level closer to the end root.
                        prePath = testPath2 != null && testPath2.Count > 0 ? testPath2.FirstOrDefault(x => x.Floor == eTempPath.Floor - 1) : null;
                        // Passing sPath as the goal exempts the start line from the Skip filters
                        // and lets CanPass_N accept a LineType 1 start line.
                        var res = GetEndPaths(eTempPath, sPath, prePath, allLines, mode);

                        if (res.Count == 0)
                        {
                            continue;
                        }

                        foreach (var r in res)
                        {
                            endPaths.Enqueue(r);
                            testPath2.Add(r);

                            List<Path> TempLst = new List<Path>();
                            testPath2.ForEach(c => { TempLst.Add(c); });
                            tempEnd.Add(TempLst);
                            testPath2.RemoveAt(testPath2.Count - 1);
                        }

                        // Rebuilt, together with ePathLsts, after every node for the same reason
                        // startPathLsts is recomputed.
                        endPathLsts = tempEnd.Where(c => c.Last().Floor == eFloor + 1).ToList();
                        ePathLsts.Clear();
                        // Reverses each newest end-side route, so one built as [End, X, Y] becomes
                        // [Y, X, End]: First is the deepest node and Last is the end root.
                        foreach (var t in endPathLsts)
                        {
                            List<Path> tempEgg = new List<Path>();
                            for (int i = t.Count - 1; i >= 0; i--)
                            {
                                tempEgg.Add(t[i]);
                            }
                            ePathLsts.Add(tempEgg);
                        }
                    }

                    // Collects routes that already reach the opposite end's line during this pass.
                    List<List<Path>> canUse = new List<List<Path>>();

                    // Only start-side routes exist at the newest level; any whose last line is the
                    // end line is returned as a complete route.
                    if (startPathLsts.Count > 0 && ePathLsts.Count == 0)
                    {
                        foreach (var item in startPathLsts)
                        {
                            var lastNode = item.Last();
                            if (lastNode.LineName.Equals(ePath.LineName))
                            {
                                canUse.Add(item);
                            }
                        }

                        if (canUse.Count > 0)
                        {
                            canUse.ForEach(x => { realPathLst.Add(x.ToList()); });
                            return realPathLst;
                        }
                    }
                    else if (ePathLsts.Count > 0 && startPathLsts.Count == 0)
                    {
                        foreach (var item in ePathLsts)
                        {
                            // After the reversal First is the deepest node, so this checks whether
                            // the end side has reached the start line.
                            var lastNode = item.First();
                            if (lastNode.LineName.Equals(sPath.LineName))
                            {
                                canUse.Add(item);
                            }
                        }

                        if (canUse.Count > 0)
                        {
                            canUse.ForEach(x => { realPathLst.Add(x.ToList()); });
                            return realPathLst;
                        }
                    }

                    // Joins routes that meet: for every node b of every start-side route a and
                    // every node d of every reversed end-side route c where IsLineIntersect(b, d)
                    // holds, the result is a up to and including b followed by c from d on. Union
                    // keeps first-occurrence order and drops repeated node references. With a =
                    // [S, X, M] and c = [M2, Y, E], where M and M2 lie on one line, one result is
                    // [S, X, M, M2, Y, E].
                    var fun = (from a in startPathLsts.SelectMany(a => a, (a, b) => new { a, b })
                               from c in ePathLsts
                               select new { a, c }).SelectMany(eg => eg.c, (eg, d) => new { eg, d }).Where(fg => IsLineIntersect(fg.eg.a.b, fg.d))
                               .Select(fg => fg.eg.a.a.Take(fg.eg.a.a.IndexOf(fg.eg.a.b) + 1).Union(fg.eg.c.Skip(fg.eg.c.IndexOf(fg.d)))).ToList();

                    // Every join found in the same pass is returned together, so several
                    // alternative routes can come back, including ones meeting at different nodes
                    // of the same two routes.
                    if (fun.Count() > 0)
                    {
                        fun.ForEach(x => { realPathLst.Add(x.ToList()); });
                        return realPathLst;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached on timeout, when both queues have emptied, or after a swallowed exception.
            return realPathLst;
        }

        /// <summary>
        /// Lists the next steps from nowPath: for each line that IsNeedLessPath keeps, the crossing
        /// point with the reachable part of nowPath's line, kept only if CanPass_S says the route
        /// can continue past it. Each child has Floor one higher and the crossing as StartPt. An
        /// exception returns whatever children were gathered so far.
        /// </summary>
        private List<Path> GetStartPaths(Path nowPath, Path endPath, Path prePath, List<LineOrientation> allLines, string mode)
        {
            List<Path> res = new List<Path>();

            try
            {
                // LineType 1 lines are expanded only in Move1 and Move2, and any other mode gets
                // no children from them. Their whole segment is searched, whatever the entry point
                // or Reversible flag.
                if (nowPath.LineType == 1)
                {
                    if (mode == "Move1")
                    {
                        //斜线（单向）
                        foreach (var line in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, endPath, line, prePath))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt;
                            // Move1 passes ePoint as A, so a candidate touching both endpoints is
                            // reported at ePoint; Move2 below passes sPoint first and reports
                            // sPoint instead.
                            bool blsCross = IsPathCross(nowPath.Line.Line.ePoint, nowPath.Line.Line.sPoint, line.Line.sPoint, line.Line.ePoint, out interPt);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //可能下一条线路可能会封死路径
                            if (!CanPass_S(nowPath, line, interPt, allLines, endPath))
                            {
                                continue;
                            }

                            res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                        }
                    }
                    else if (mode == "Move2")
                    {
                        //斜线（单向）
                        foreach (var line in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, endPath, line, prePath))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt;
                            // Apart from that endpoint order, the Move2 branch matches the Move1
                            // branch.
                            bool blsCross = IsPathCross(nowPath.Line.Line.sPoint, nowPath.Line.Line.ePoint, line.Line.sPoint, line.Line.ePoint, out interPt);

                            if (!blsCross)
                            {
                                continue;
                            }

                            //可能下一条线路可能会封死路径
                            if (!CanPass_S(nowPath, line, interPt, allLines, endPath))
                            {
                                continue;
                            }

                            res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                        }
                    }

                    return res;
                }

                // On a one-way line only the stretch from the entry point to ePoint is searched,
                // so crossings behind the entry point in the sPoint-to-ePoint direction are
                // ignored; a reversible line is searched end to end.
                if (!nowPath.Line.Reversible)
                {
                    foreach (var line in allLines)
                    {
                        //检测如果nextLine是路径中的下一条线程，则直接拿掉
                        //检测如果prePath中存在线程，则直接拿掉
                        if (IsNeedLessPath(nowPath, endPath, line, prePath))
                        {
                            continue;
                        }

                        //检测形成交叉路径
                        Point interPt;
                        bool blsCross = IsPathCross(nowPath.StartPt, nowPath.Line.Line.ePoint, line.Line.sPoint, line.Line.ePoint, out interPt);
                        if (!blsCross)
                        {
                            continue;
                        }

                        //可能下一条线路可能会封死路径
                        if (!CanPass_S(nowPath, line, interPt, allLines, endPath))
                        {
                            continue;
                        }

                        res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                    }
                }
                else
                {
                    foreach (var line in allLines)
                    {
                        //检测如果nextLine是路径中的下一条线程，则直接拿掉
                        //检测如果prePath中存在线程，则直接拿掉
                        if (IsNeedLessPath(nowPath, endPath, line, prePath))
                        {
                            continue;
                        }

                        //检测形成交叉路径
                        Point interPt;
                        bool blsCross = IsPathCross(nowPath.Line.Line.sPoint, nowPath.Line.Line.ePoint, line.Line.sPoint, line.Line.ePoint, out interPt);

                        if (!blsCross)
                        {
                            continue;
                        }

                        //可能下一条线路可能会封死路径
                        if (!CanPass_S(nowPath, line, interPt, allLines, endPath))
                        {
                            continue;
                        }

                        res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                    }
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Mirror of GetStartPaths for the backward search from the end point. A one-way line is
        /// searched from the entry point back to its sPoint, the stretch a forward route would
        /// travel before reaching that point, and CanPass_N checks each candidate. startPath is the
        /// far goal for the filters.
        /// </summary>
        private List<Path> GetEndPaths(Path nowPath, Path startPath, Path prePath, List<LineOrientation> allLines, string mode)
        {
            List<Path> res = new List<Path>();


            try
            {
                if (nowPath.LineType == 1)
                {
                    if (mode == "Move1")
                    {
                        //斜线（单向）
                        foreach (var line in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, startPath, line, prePath))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt;
                            // As in GetStartPaths, Move1 and Move2 differ only in which endpoint
                            // IsPathCross reports when a candidate touches both.
                            bool blsCross = IsPathCross(nowPath.Line.Line.ePoint, nowPath.Line.Line.sPoint, line.Line.sPoint, line.Line.ePoint, out interPt);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //可能下一条线路可能会封死路径
                            if (!CanPass_N(nowPath, line, interPt, allLines, startPath))
                            {
                                continue;
                            }

                            res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                        }
                    }
                    else if (mode == "Move2")
                    {
                        //斜线（单向）
                        foreach (var line in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, startPath, line, prePath))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt;
                            bool blsCross = IsPathCross(nowPath.Line.Line.sPoint, nowPath.Line.Line.ePoint, line.Line.sPoint, line.Line.ePoint, out interPt);

                            if (!blsCross)
                            {
                                continue;
                            }

                            //可能下一条线路可能会封死路径
                            if (!CanPass_N(nowPath, line, interPt, allLines, startPath))
                            {
                                continue;
                            }

                            res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                        }
                    }

                    return res;
                }

                if (!nowPath.Line.Reversible)
                {
                    foreach (var line in allLines)
                    {
                        //检测如果nextLine是路径中的下一条线程，则直接拿掉
                        //检测如果prePath中存在线程，则直接拿掉
                        if (IsNeedLessPath(nowPath, startPath, line, prePath))
                        {
                            continue;
                        }

                        //检测形成交叉路径
                        Point interPt;
                        // Example: a one-way line from sPoint (0,0) to ePoint (100,0) entered at
                        // (60,0) is searched on (60,0)-(0,0).
                        bool blsCross = IsPathCross(nowPath.StartPt, nowPath.Line.Line.sPoint, line.Line.sPoint, line.Line.ePoint, out interPt);
                        if (!blsCross)
                        {
                            continue;
                        }

                        //可能下一条线路可能会封死路径
                        if (!CanPass_N(nowPath, line, interPt, allLines, startPath))
                        {
                            continue;
                        }

                        res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                    }
                }
                else
                {
                    foreach (var line in allLines)
                    {
                        //检测如果nextLine是路径中的下一条线程，则直接拿掉
                        //检测如果prePath中存在线程，则直接拿掉
                        if (IsNeedLessPath(nowPath, startPath, line, prePath))
                        {
                            continue;
                        }

                        //检测形成交叉路径
                        Point interPt;
                        // A reversible line is searched over its whole length, as on the start
                        // side.
                        bool blsCross = IsPathCross(nowPath.Line.Line.sPoint, nowPath.Line.Line.ePoint, line.Line.sPoint, line.Line.ePoint, out interPt);

                        if (!blsCross)
                        {
                            continue;
                        }

                        //可能下一条线路可能会封死路径
                        if (!CanPass_N(nowPath, line, interPt, allLines, startPath))
                        {
                            continue;
                        }

                        res.Add(new Path { Line = line, StartPt = interPt, Floor = nowPath.Floor + 1 });
                    }
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Decides whether moving from nowPath onto line at interPt can go on. On a one-way current
        /// line the crossing must lie ahead of the entry point by IsSyntropy, otherwise false. It
        /// then returns true once some line kept by IsNeedLessPath crosses the usable part of the
        /// candidate at a point other than interPt, or is the LineType 1 goal line; if none does,
        /// false.
        /// </summary>
        private bool CanPass_S(Path nowPath, LineOrientation line, Point interPt, List<LineOrientation> allLines, Path ePath)
        {
            //判当前线路为单向
            if (!nowPath.Line.Reversible)
            {
                //判断线路与当前线方向一致
                if (IsSyntropy(nowPath.StartPt, nowPath.Line.Line.ePoint, nowPath.StartPt, interPt))
                {
                    // A one-way candidate is usable only from interPt toward its ePoint, a
                    // reversible one along its whole length. A crossing exactly at the entry point
                    // gives IsSyntropy a zero vector, so such a candidate fails the check above.
                    if (!line.Reversible)
                    {
                        foreach (var tempLine in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, ePath, tempLine))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt2;
                            // Example: entering a one-way candidate (0,0)-(0,100) at (0,0), a line
                            // crossing it at (0,40) differs from interPt and makes the candidate
                            // passable.
                            bool blsCross = IsPathCross(interPt, line.Line.ePoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //如果多出交叉点，且是带货机就返回真
                            if (!interPt.EqualTo(interPt2) || (tempLine.Name == ePath.LineName && tempLine.LineType == 1))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (var tempLine in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, ePath, tempLine))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt2;
                            // A reversible candidate is checked over its full length, so a
                            // crossing on either side of interPt counts.
                            bool blsCross = IsPathCross(line.Line.sPoint, line.Line.ePoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //如果多出交叉点，且是带货机就返回真
                            if (!interPt.EqualTo(interPt2) || (tempLine.Name==ePath.LineName && tempLine.LineType==1))
                            {
                                return true;
                            } 
                        }
                    }
                }
            }
            else
            {
                // A reversible current line needs no direction test because it can be left at any
                // crossing along it.
                foreach (var tempLine in allLines)
                {
                    //检测如果nextLine是路径中的下一条线程，则直接拿掉
                    //检测如果prePath中存在线程，则直接拿掉
                    if (IsNeedLessPath(nowPath, ePath, tempLine))
                    {
                        continue;
                    }

                    //检测形成交叉路径
                    Point interPt2;
                    // Same full-length test on the candidate as the reversible-candidate branch
                    // above.
                    bool blsCross = IsPathCross(line.Line.sPoint, line.Line.ePoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                    if (!blsCross)
                    {
                        continue;
                    }

                    //如果多出交叉点，且是带货机就返回真
                    if (!interPt.EqualTo(interPt2) || (tempLine.Name == ePath.LineName && tempLine.LineType == 1))
                    {
                        return true;
                    }
                }
            }

            // Reached when the direction test failed or no qualifying crossing was found on the
            // candidate.
            return false;
        }

        /// <summary>
        /// Mirror of CanPass_S for the backward search. The crossing must lie toward nowPath's
        /// sPoint from its entry point, and a one-way candidate is checked from interPt back to its
        /// sPoint. The LineType 1 exception applies to the start goal sPath.
        /// </summary>
        private bool CanPass_N(Path nowPath, LineOrientation line, Point interPt, List<LineOrientation> allLines, Path sPath)
        {
            //判当前线路为单向
            if (!nowPath.Line.Reversible)
            {

                //判断线路与当前线方向一致
                if (IsSyntropy(nowPath.StartPt, nowPath.Line.Line.sPoint, nowPath.StartPt, interPt))
                {
                    if (!line.Reversible)
                    {
                        foreach (var tempLine in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, sPath, tempLine))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt2;
                            bool blsCross = IsPathCross(interPt, line.Line.sPoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //如果多出交叉点，且是带货机就返回真
                            if (!interPt.EqualTo(interPt2) || (tempLine.Name == sPath.LineName && tempLine.LineType == 1))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (var tempLine in allLines)
                        {
                            //检测如果nextLine是路径中的下一条线程，则直接拿掉
                            //检测如果prePath中存在线程，则直接拿掉
                            if (IsNeedLessPath(nowPath, sPath, tempLine))
                            {
                                continue;
                            }

                            //检测形成交叉路径
                            Point interPt2;
                            // A reversible candidate is checked end to end, matching CanPass_S.
                            bool blsCross = IsPathCross(line.Line.sPoint, line.Line.ePoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                            if (!blsCross)
                            {
                                continue;
                            }

                            //如果多出交叉点，且是带货机就返回真
                            if (!interPt.EqualTo(interPt2) || (tempLine.Name == sPath.LineName && tempLine.LineType == 1))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var tempLine in allLines)
                {
                    //检测如果nextLine是路径中的下一条线程，则直接拿掉
                    //检测如果prePath中存在线程，则直接拿掉
                    if (IsNeedLessPath(nowPath, sPath, tempLine))
                    {
                        continue;
                    }

                    //检测形成交叉路径
                    Point interPt2;
                    bool blsCross = IsPathCross(line.Line.sPoint, line.Line.ePoint, tempLine.Line.sPoint, tempLine.Line.ePoint, out interPt2);
                    if (!blsCross)
                    {
                        continue;
                    }

                    //如果多出交叉点，且是带货机就返回真
                    if (!interPt.EqualTo(interPt2) || (tempLine.Name == sPath.LineName && tempLine.LineType == 1))
                    {
                        return true;
                    }
                }
            }

            // No crossing beyond interPt, or the direction test failed.
            return false;
        }

        /// <summary>
        /// True when nexLine should not be taken: it is the current line, the predecessor's line,
        /// which blocks stepping straight back, or a LineType 1, 2 or 3 line excluded by its Skip
        /// flag. The goal line is exempt from the Skip flags so it can still be entered. CanPass_S
        /// and CanPass_N call this without prePath, so only the current-line check and the flags
        /// apply there. Lines are compared with LineOrientation.Equals.
        /// </summary>
        private bool IsNeedLessPath(Path nowPath, Path endPath, LineOrientation nexLine, Path prePath = null)
        {
            //如果在当前线或者上一个线中有当前线相同的则拿掉
            if (nowPath.Line.Equals(nexLine))
            {
                return true;
            }

            if (prePath != null && prePath.Line.Equals(nexLine))
            {
                return true;
            }

            // The goal check uses endPath.Line, so only the goal's own line escapes the filter,
            // not other lines of the same type.
            if (SkipStorageLine && nexLine.LineType == 1 && !endPath.Line.Equals(nexLine))
            {
                return true;
            }

            if (SkipChargeLine && nexLine.LineType == 2 && !endPath.Line.Equals(nexLine))
            {
                return true;
            }

            if (SkipStandByLine && nexLine.LineType == 3 && !endPath.Line.Equals(nexLine))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the candidate lines for a search. Move1 keeps TrafficType 0 and 1, Move2 keeps 0
        /// and 2, and any other mode keeps none, leaving only the start and end lines plus their
        /// chained lines. LineType 1 lines are then removed except the start and end lines and
        /// those reachable through GetMatrixStorageLines.
        /// </summary>
        private List<LineOrientation> GetUsableLines(List<LineOrientation> allLines, LineOrientation startLine, LineOrientation endLine, string mode)
        {
            List<LineOrientation> resultLines = new List<LineOrientation>();

            // Mode strings are matched exactly and case-sensitively.
            if (mode.Equals("Move1"))
            {
                resultLines = allLines.Where(x => x.TrafficType == 0 || x.TrafficType == 1).ToList();
            }
            else if (mode.Equals("Move2"))
            {
                resultLines = allLines.Where(x => x.TrafficType == 0 || x.TrafficType == 2).ToList();
            }

            //获取所有的非库口线，并和起终点道路进行合并
            var usableLines = resultLines.Where(x => !(x.LineType == 1)).ToList();
            // The start and end lines are added back even if TrafficType or LineType filtered them
            // out.
            usableLines.Add(startLine);
            usableLines.Add(endLine);
            // Distinct removes the extra copy when the start or end line was already present, or
            // when both are the same line.
            usableLines = usableLines.Distinct().ToList();

            //获取即将作为起终点的库口
            var startLines = GetMatrixStorageLines(allLines, startLine);
            // Chained lines come from the full allLines, not the TrafficType-filtered set, and are
            // appended after Distinct, so a line can occur more than once in the result.
            var endLines = GetMatrixStorageLines(allLines, endLine);

            //和全部库口合并
            usableLines.AddRange(startLines);
            usableLines.AddRange(endLines);
            return usableLines;
        }

        /// <summary>
        /// Collects LineType 1, 2 and 3 lines chained end to start from nowLine: each round finds
        /// the lines whose sPoint equals an ePoint from the previous round, until a round finds
        /// none. nowLine itself is not included. Example: nowLine ends at P, L1 runs P to Q and L2
        /// runs Q to R, giving [L1, L2]. An exception yields an empty list.
        /// </summary>
        private List<LineOrientation> GetMatrixStorageLines(List<LineOrientation> allLines, LineOrientation nowLine)
        {
            try
            {
                // Deferred query, evaluated again on every Where below.
                var storageLines = allLines.Where(x => x.LineType == 1 || x.LineType == 2 || x.LineType == 3);
                List<LineOrientation> lines = new List<LineOrientation>();

                // The current round starts with just nowLine.
                List<LineOrientation> recursiveLines = new List<LineOrientation> { nowLine };

                while (true)
                {
                    List<LineOrientation> theNextStorageLines = new List<LineOrientation>();

                    foreach (var line in recursiveLines)
                    {
                        var resLines = storageLines.Where(x => x.Line.sPoint.EqualTo(line.Line.ePoint)).ToList();

                        if (resLines != null && resLines.Count > 0)
                        {
                            theNextStorageLines.AddRange(resLines);
                        }
                    }

                    if (theNextStorageLines.Count == 0)
                    {
                        break;
                    }

                    // Lines found this round seed the next round and are added to the result in
                    // discovery order.
                    recursiveLines = theNextStorageLines;
                    lines.AddRange(theNextStorageLines);
                }

                return lines;
            }
            catch (Exception)
            {
                return Array.Empty<LineOrientation>().ToList();
            }
        }

        //交点在AB线内且CD两线内
        public bool IsPathCross(Point A, Point B, Point C, Point D, out Point InterPt)
        {
            // Tests segments AB and CD for a common point and reports it in InterPt. Shared
            // endpoints are checked first, A before B, so touching segments return that endpoint
            // directly. Otherwise it rejects a pair of zero-length segments, a zero-length AB and
            // parallel lines, computes where the two infinite lines meet, casts each coordinate to
            // int, and requires the point to fall within both segments' X and Y ranges with 2
            // units of slack.
            InterPt = new Point();

            // A is preferred when both A and B touch CD, which is what makes the argument order
            // matter to callers.
            if (A.EqualTo(C) || A.EqualTo(D))
            {
                InterPt = A;
                return true;
            }

            if (B.EqualTo(C) || B.EqualTo(D))
            {
                InterPt = B;
                return true;
            }

            //两线无公共点
            if (DoubleEqual(Math.Abs(B.Y - A.Y) + Math.Abs(B.X - A.X) + Math.Abs(D.Y - C.Y) + Math.Abs(D.X - C.X), 0.0))
            {
                // Reached only when both segments have zero length; a zero-length AB alone is
                // caught next.
                return false;
            }

            //一线三点
            if (DoubleEqual(Math.Abs(B.Y - A.Y) + Math.Abs(B.X - A.X), 0.0))
            {
                return false;
            }

            //交点在一线延长线
            if (DoubleEqual((B.Y - A.Y) * (C.X - D.X) - (B.X - A.X) * (C.Y - D.Y), 0.0))
            {
                // A zero denominator means the lines are parallel or collinear, so overlapping
                // collinear segments return false unless they share an endpoint, handled above.
                return false;
            }

            // Worked example: A=(0,0), B=(10,0), C=(5,-5), D=(5,5). The denominator is 0*0 -
            // 10*(-10) = 100 and the numerator 0 - 5*10*(-10) + 0 = 500, so X = 5.
            InterPt.X = (int)(((B.X - A.X) * (C.X - D.X) * (C.Y - A.Y) - C.X * (B.X - A.X) * (C.Y - D.Y) + A.X * (B.Y - A.Y) * (C.X - D.X)) /
                ((B.Y - A.Y) * (C.X - D.X) - (B.X - A.X) * (C.Y - D.Y)));
            // The Y denominator is the X one negated, -100 here; the numerator is 0, so Y = 0 and
            // the crossing is (5,0).
            InterPt.Y = (int)(((B.Y - A.Y) * (C.Y - D.Y) * (C.X - A.X) - C.Y * (B.Y - A.Y) * (C.X - D.X) + A.Y * (B.X - A.X) * (C.Y - D.Y)) /
                ((B.X - A.X) * (C.Y - D.Y) - (B.Y - A.Y) * (C.X - D.X)));

            // Each factor is 0 within 2 units of an end and the signed distance otherwise, so a
            // product at or below zero means the coordinate lies between the two ends or near one.
            // For (5,0): X gives 5*(-5) = -25 on AB and 0*0 on CD, Y gives 0 on AB and 5*(-5) on
            // CD, so all four hold.
            bool bln1 = DoubleLessEqual(IsInTolerance(InterPt.X, A.X, 2) * IsInTolerance(InterPt.X, B.X, 2), 0),
                bln2 = DoubleLessEqual(IsInTolerance(InterPt.X, C.X, 2) * IsInTolerance(InterPt.X, D.X, 2), 0),
                bln3 = DoubleLessEqual(IsInTolerance(InterPt.Y, A.Y, 2) * IsInTolerance(InterPt.Y, B.Y, 2), 0),
                bln4 = DoubleLessEqual(IsInTolerance(InterPt.Y, C.Y, 2) * IsInTolerance(InterPt.Y, D.Y, 2), 0);

            // Since the point already lies on both infinite lines, the box test on each axis
            // places it on both segments, within the slack.
            return bln1 && bln2 && bln3 && bln4;
        }

        /// <summary>
        /// Same test as the overload above, returning only whether the segments meet; its local
        /// InterPt never leaves the method.
        /// </summary>
        public bool IsPathCross(Point A, Point B, Point C, Point D)
        {
            Point InterPt = new Point();

            if (A.EqualTo(C) || A.EqualTo(D))
            {
                InterPt = A;
                return true;
            }

            if (B.EqualTo(C) || B.EqualTo(D))
            {
                InterPt = B;
                return true;
            }

            //两线无公共点
            if (DoubleEqual(Math.Abs(B.Y - A.Y) + Math.Abs(B.X - A.X) + Math.Abs(D.Y - C.Y) + Math.Abs(D.X - C.X), 0.0))
            {
                return false;
            }

            //一线三点
            if (DoubleEqual(Math.Abs(B.Y - A.Y) + Math.Abs(B.X - A.X), 0.0))
            {
                return false;
            }

            //交点在一线延长线
            if (DoubleEqual((B.Y - A.Y) * (C.X - D.X) - (B.X - A.X) * (C.Y - D.Y), 0.0))
            {
                return false;
            }

            InterPt.X = (int)(((B.X - A.X) * (C.X - D.X) * (C.Y - A.Y) - C.X * (B.X - A.X) * (C.Y - D.Y) + A.X * (B.Y - A.Y) * (C.X - D.X)) /
                ((B.Y - A.Y) * (C.X - D.X) - (B.X - A.X) * (C.Y - D.Y)));
            InterPt.Y = (int)(((B.Y - A.Y) * (C.Y - D.Y) * (C.X - A.X) - C.Y * (B.Y - A.Y) * (C.X - D.X) + A.Y * (B.X - A.X) * (C.Y - D.Y)) /
                ((B.X - A.X) * (C.Y - D.Y) - (B.Y - A.Y) * (C.X - D.X)));

            bool bln1 = DoubleLessEqual(IsInTolerance(InterPt.X, A.X, 2) * IsInTolerance(InterPt.X, B.X, 2), 0),
                bln2 = DoubleLessEqual(IsInTolerance(InterPt.X, C.X, 2) * IsInTolerance(InterPt.X, D.X, 2), 0),
                bln3 = DoubleLessEqual(IsInTolerance(InterPt.Y, A.Y, 2) * IsInTolerance(InterPt.Y, B.Y, 2), 0),
                bln4 = DoubleLessEqual(IsInTolerance(InterPt.Y, C.Y, 2) * IsInTolerance(InterPt.Y, D.Y, 2), 0);

            return bln1 && bln2 && bln3 && bln4;
        }

        /// <summary>
        /// Returns 0 when a and b are within t of each other and a - b otherwise; (11,10) gives 0
        /// and (15,10) gives 5. IsPathCross multiplies two of these to test betweenness with slack.
        /// </summary>
        private double IsInTolerance(double a, double b, int t = 2)
        {
            double c = a - b;
            return Math.Abs(c) <= t ? 0.0 : c;
        }

        /// <summary>
        /// 判断两个数是否在可接受误差范围内
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool DoubleEqual(double a, double b)
        {
            // Absolute tolerance of 0.00001, independent of the size of the values.
            if (Math.Abs(a - b) <= 0.00001)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when a is below b or within DoubleEqual's tolerance of it; IsPathCross calls it
        /// with b = 0 on its betweenness products.
        /// </summary>
        private bool DoubleLessEqual(double a, double b)
        {
            if (a - b < 0.0)
            {
                return true;
            }
            else if (DoubleEqual(a, b))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 同向
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        private bool IsSyntropy(Point a, Point b, Point c, Point d)
        {
            // Compares the directions a to b and c to d by dot product, true only for an angle
            // under 90 degrees. Example: ab = (10,0) and cd = (3,4) give 30, true; cd = (-3,4)
            // gives -30, false. A zero-length vector gives 0 and so false.
            Point ab = new Point(b.X - a.X, b.Y - a.Y);
            Point cd = new Point(d.X - c.X, d.Y - c.Y);

            return ab.X * cd.X + ab.Y * cd.Y > 0;
        }

        /// <summary>
        /// 是否线重叠（背靠背，对接）
        /// </summary>
        /// <param name="pathA"></param>
        /// <param name="pathB"></param>
        /// <returns></returns>
        private bool IsLineIntersect(Path pathA, Path pathB)
        {
            //共线
            if (pathA.LineName != pathB.LineName)
            {
                // Nodes on different named lines can never join.
                return false;
            }

            //双向道
            if (pathA.Line.Reversible && pathB.Line.Reversible)
            {
                // Two reversible nodes join wherever each entered the line.
                return true;
            }

            //单向道
            if (!pathA.Line.Reversible && !pathB.Line.Reversible)
            {
                // For one-way nodes the end-side entry must lie ahead of the start-side entry in
                // the sPoint-to-ePoint direction, so the joined route runs the line forward; a mix
                // of one reversible and one one-way node never joins.
                if (IsSyntropy(pathA.StartPt, pathA.Line.Line.ePoint, pathA.StartPt, pathB.StartPt))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Formats routes as line names joined by '&gt;', one route per text line, such as
        /// A&gt;B&gt;C above D&gt;E; an exception yields an empty string.
        /// </summary>
        private string GetPathString(List<List<Path>> paths)
        {
            try
            {
                string result = string.Empty;

                foreach (var item in paths)
                {
                    string temp = string.Empty;
                    foreach (var path in item)
                    {
                        // Builds each route by repeated string concatenation.
                        temp += path.LineName + ">";
                    }

                    // TrimEnd drops the trailing separator, and the final Trim removes the last
                    // newline.
                    result += temp.TrimEnd('>');
                    result += "\n";
                }

                return result.Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Single-route form of GetPathString.
        /// </summary>
        private string GetDebugString(List<Path> paths)
        {
            string result = string.Empty;
            foreach (var path in paths)
            {
                result += path.LineName + ">";
            }

            // Trim('>') strips separators from both ends of the joined names.
            return result.Trim('>');
        }

        /// <summary>
        /// A search node: the line reached, the point where it was reached and its depth. Path does
        /// not override Equals, so Union and the list lookups in DFS_TwoWards treat two nodes as
        /// equal only when they are the same object, while lines are compared through
        /// LineOrientation.Equals.
        /// </summary>
        public class Path
        {
            public LineOrientation Line { get; set; }

            /// <summary>
            /// 真正的起始点
            /// </summary>
            public Point StartPt { get; set; }

            /// <summary>
            /// Roots have Floor 0 and each child one more than the node it was expanded from.
            /// </summary>
            public int Floor { get; set; }

            /// <summary>
            /// LineName and LineType read through Line, so a node whose Line is null throws on
            /// access.
            /// </summary>
            public string LineName => Line.Name;

            public int LineType => Line.LineType;
        }

        /// <summary>
        /// Per-level counter that picks which of several recorded routes ending on one line a
        /// queued node continues.
        /// </summary>
        public class ChosePath
        {
            /// <summary>
            /// Starts at 0 and grows by one for each further node on the same line within a level.
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// Key for the counter; matched against the node's LineName.
            /// </summary>
            public string LastLineName { get; set; }
        }

    }
}
