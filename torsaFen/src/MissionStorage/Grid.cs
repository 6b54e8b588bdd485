using Clipper2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Survey and corridor patterns, worked out in UTM metres. Every point carries the tag that GenerateWaypoints reads:
    /// "S" lane start, "SM" start of the imaged part (after the run-in), "M" photo/terrain point of a survey lane or bend of a corridor lane,
    /// "T" terrain sample of a corridor lane, "ME" end of the imaged part, "E" lane end (after the run-out).
    /// Start position 0..3: bit 0 = fly the first lane backwards (from the top of the survey, from the end of the polyline),
    /// bit 1 = begin with the right-hand lane; -1 = the corner nearest the previous point.
    /// </summary>
    public static class Grid
    {
        const int MaxLanes = 10000;
        const int MaxPoints = 200000;
        const double TerrainStep = 50; // metres between terrain samples of a corridor lane
        const double Eps = 1e-6;

        /// <summary>Survey lanes over the polygon: distance = lane spacing, spacing = distance of the terrain points when terrain is set.</summary>
        public static List<PointLatLngAlt> CreateGrid(List<PointLatLngAlt> polygon, double altitude, double distance, double spacing, double angle, double overshoot1, double overshoot2, int laneSeparation, float leadin, int startPosition, PointLatLngAlt prev, byte frame, bool terrain)
        {
            return Survey(polygon, altitude, distance, terrain ? spacing : 0, angle, overshoot1, overshoot2, laneSeparation, leadin, startPosition, prev, terrain);
        }

        /// <summary>As CreateGrid, with the photo positions ("M") every photoSpacing along the imaged part of each lane.</summary>
        public static List<PointLatLngAlt> CreateGridFull(List<PointLatLngAlt> polygon, double altitude, double distance, double spacing, double photoSpacing, double angle, double overshoot1, double overshoot2, int laneSeparation, float leadin, int startPosition, PointLatLngAlt prev, byte frame, bool terrain)
        {
            return Survey(polygon, altitude, distance, photoSpacing, angle, overshoot1, overshoot2, laneSeparation, leadin, startPosition, prev, terrain);
        }

        /// <summary>The photo positions of a grid made by CreateGridFull.</summary>
        public static List<PointLatLngAlt> GenerateFootprintPoints(List<PointLatLngAlt> grid, ref int images)
        {
            var photos = grid.Where(p => p.Tag == "M").ToList();
            images = photos.Count;
            return photos;
        }

        /// <summary>One flight along the polyline.</summary>
        public static List<PointLatLngAlt> CreatePath(List<PointLatLngAlt> polyline, double altitude, float width, double overshoot, int startPosition, byte frame, bool terrain)
        {
            return Corridor(polyline, altitude, new List<double> { 0 }, overshoot, startPosition, terrain);
        }

        /// <summary>Lanes parallel to the polyline, spacing apart, covering a corridor of the given width.</summary>
        public static List<PointLatLngAlt> CreateCorridor(List<PointLatLngAlt> polyline, double altitude, double spacing, float width, double overshoot, int startPosition, byte frame, bool terrain)
        {
            var offsets = new List<double>();
            if (IsLength(spacing) && width >= 0 && width / spacing < MaxLanes)
            {
                int n = Math.Max(1, (int)Math.Ceiling(width / spacing - Eps));
                for (int i = 0; i < n; i++)
                    offsets.Add((i - (n - 1) / 2.0) * spacing);
            }
            return Corridor(polyline, altitude, offsets, overshoot, startPosition, terrain);
        }

        static List<PointLatLngAlt> Survey(List<PointLatLngAlt> polygon, double altitude, double distance, double step, double angle, double overshoot1, double overshoot2, int laneSeparation, double leadin, int startPosition, PointLatLngAlt prev, bool terrain)
        {
            var grid = new List<PointLatLngAlt>();
            if (polygon == null || polygon.Count < 3 || !IsLength(distance) || double.IsNaN(angle) || double.IsInfinity(angle))
                return grid;

            // frame turned so that y runs along the lanes (bearing = angle) and x to their right
            var utm = new GridHelpers.Utm(polygon);
            double a = utm.GridAngle(angle), cos = Math.Cos(a), sin = Math.Sin(a);
            Func<PointD, PointD> toFrame = p => new PointD(p.x * cos - p.y * sin, p.x * sin + p.y * cos);
            var poly = polygon.Select(p => toFrame(utm.ToUtm(p))).ToList();

            double minX = poly.Min(p => p.x), maxX = poly.Max(p => p.x);
            double count = Math.Ceiling((maxX - minX) / distance);
            if (!(count >= 1) || count > MaxLanes)
                return grid;
            int n = (int)count;
            double x0 = minX + (maxX - minX - (n - 1) * distance) / 2; // lanes centred over the polygon

            var lanes = new List<double[]>(); // x, lowest y, highest y where the lane crosses the polygon
            for (int i = 0; i < n; i++)
            {
                double x = x0 + i * distance, lo = double.MaxValue, hi = double.MinValue;
                for (int j = 0; j < poly.Count; j++)
                {
                    PointD p = poly[j], q = poly[(j + 1) % poly.Count];
                    if ((p.x <= x) == (q.x <= x))
                        continue;
                    double y = p.y + (x - p.x) * (q.y - p.y) / (q.x - p.x);
                    lo = Math.Min(lo, y);
                    hi = Math.Max(hi, y);
                }
                if (hi > lo)
                    lanes.Add(new[] { x, lo, hi });
            }
            if (lanes.Count == 0)
                return grid;

            // the first lane gets the lead-in, the others overshoot1 before and overshoot2 after the polygon
            double firstIn = Length(leadin), runIn = Length(overshoot1), runOut = Length(overshoot2);
            if (startPosition < 0)
            {
                startPosition = 0;
                if (prev != null)
                {
                    PointD pr = toFrame(utm.ToUtm(prev));
                    double best = double.MaxValue;
                    for (int c = 0; c < 4; c++)
                    {
                        double[] l = lanes[(c & 2) != 0 ? lanes.Count - 1 : 0];
                        double y = (c & 1) != 0 ? l[2] + firstIn : l[1] - firstIn;
                        double d = (l[0] - pr.x) * (l[0] - pr.x) + (y - pr.y) * (y - pr.y);
                        if (d < best)
                        {
                            best = d;
                            startPosition = c;
                        }
                    }
                }
            }
            if ((startPosition & 2) != 0)
                lanes.Reverse();
            bool down = (startPosition & 1) != 0;

            int points = 0;
            foreach (int i in LaneOrder(lanes.Count, laneSeparation))
            {
                double x = lanes[i][0], dir = down ? -1 : 1;
                double entry = down ? lanes[i][2] : lanes[i][1], exit = down ? lanes[i][1] : lanes[i][2], len = exit - entry;
                double inLen = grid.Count == 0 ? firstIn : runIn;
                Func<double, string, PointLatLngAlt> at = (y, tag) => Point(utm, new PointD(x * cos + y * sin, -x * sin + y * cos), altitude, terrain, tag);

                if (inLen > 0)
                    grid.Add(at(entry - dir * inLen, "S"));
                grid.Add(at(entry, inLen > 0 ? "SM" : "S"));
                len = Math.Abs(len);
                if (IsLength(step) && points + len / step < MaxPoints)
                {
                    for (int k = 0; k * step < len - Eps; k++, points++)
                        grid.Add(at(entry + dir * k * step, "M"));
                }
                grid.Add(at(exit, runOut > 0 ? "ME" : "E"));
                if (runOut > 0)
                    grid.Add(at(exit + dir * runOut, "E"));
                down = !down;
            }
            return grid;
        }

        /// <summary>Order of the lanes: with a separation s, every (s+1)-th lane in passes across the area, back and forth.</summary>
        static List<int> LaneOrder(int n, int separation)
        {
            var order = new List<int>();
            int m = Math.Max(0, separation) + 1;
            for (int p = 0; p < m && p < n; p++)
            {
                var pass = new List<int>();
                for (int i = p; i < n; i += m)
                    pass.Add(i);
                if (p % 2 == 1)
                    pass.Reverse();
                order.AddRange(pass);
            }
            return order;
        }

        static List<PointLatLngAlt> Corridor(List<PointLatLngAlt> polyline, double altitude, List<double> offsets, double overshoot, int startPosition, bool terrain)
        {
            var grid = new List<PointLatLngAlt>();
            if (polyline == null || polyline.Count < 2 || offsets.Count == 0)
                return grid;

            var utm = new GridHelpers.Utm(polyline);
            var line = new List<PointD>();
            foreach (PointD p in polyline.Select(utm.ToUtm))
                if (line.Count == 0 || Dist(line[line.Count - 1], p) > 0.01)
                    line.Add(p);
            if (line.Count < 2)
                return grid;

            double run = Length(overshoot);
            if (startPosition < 0)
                startPosition = 0;
            if ((startPosition & 2) != 0)
                offsets.Reverse();
            bool back = (startPosition & 1) != 0;

            int points = 0;
            Func<PointD, string, PointLatLngAlt> at = (p, tag) => Point(utm, p, altitude, terrain, tag);
            foreach (double offset in offsets)
            {
                var lane = Offset(line, offset);
                if (back)
                    lane.Reverse();
                PointD first = lane[0], last = lane[lane.Count - 1];

                if (run > 0)
                    grid.Add(at(Move(first, Unit(lane[1], first), run), "S"));
                grid.Add(at(first, run > 0 ? "SM" : "S"));
                for (int i = 1; i < lane.Count; i++)
                {
                    PointD from = lane[i - 1], to = lane[i];
                    double len = Dist(from, to);
                    if (terrain && points + len / TerrainStep < MaxPoints)
                    {
                        for (int k = 1; k * TerrainStep < len - Eps; k++, points++)
                            grid.Add(at(Move(from, Unit(from, to), k * TerrainStep), "T"));
                    }
                    if (i < lane.Count - 1)
                        grid.Add(at(to, "M"));
                }
                grid.Add(at(last, run > 0 ? "ME" : "E"));
                if (run > 0)
                    grid.Add(at(Move(last, Unit(lane[lane.Count - 2], last), run), "E"));
                back = !back;
            }
            return grid;
        }

        /// <summary>The polyline moved sideways by offset metres (positive = to the right), mitred at the bends.</summary>
        static List<PointD> Offset(List<PointD> line, double offset)
        {
            var result = new List<PointD>();
            for (int i = 0; i < line.Count; i++)
            {
                PointD nIn = i > 0 ? Right(line[i - 1], line[i]) : Right(line[0], line[1]);
                PointD nOut = i < line.Count - 1 ? Right(line[i], line[i + 1]) : nIn;
                double k = Math.Max(0.25, 1 + nIn.x * nOut.x + nIn.y * nOut.y);
                result.Add(new PointD(line[i].x + offset * (nIn.x + nOut.x) / k, line[i].y + offset * (nIn.y + nOut.y) / k));
            }
            return result;
        }

        static PointLatLngAlt Point(GridHelpers.Utm utm, PointD p, double altitude, bool terrain, string tag)
        {
            PointLatLngAlt point = utm.ToLatLng(p, altitude, tag);
            if (terrain)
            {
                var ground = srtm.getAltitude(point.Lat, point.Lng, 16);
                if (ground != srtm.altresponce.Invalid)
                    point.Alt += ground.alt;
            }
            return point;
        }

        static bool IsLength(double v) => v > 0 && !double.IsInfinity(v);

        static double Length(double v) => IsLength(v) ? v : 0;

        static double Dist(PointD a, PointD b) => Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

        static PointD Unit(PointD a, PointD b)
        {
            double d = Dist(a, b);
            return d > Eps ? new PointD((b.x - a.x) / d, (b.y - a.y) / d) : new PointD(0, 0);
        }

        static PointD Right(PointD a, PointD b)
        {
            PointD u = Unit(a, b);
            return new PointD(u.y, -u.x);
        }

        static PointD Move(PointD p, PointD unit, double d) => new PointD(p.x + unit.x * d, p.y + unit.y * d);
    }
}
