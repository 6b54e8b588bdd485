using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen.Tests
{
    [TestClass]
    public class GridTests
    {
        const ushort Waypoint = (ushort)MAVLink.MAV_CMD.WAYPOINT, Trigger = (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST;
        static readonly PointLatLngAlt SW = new PointLatLngAlt(46.5, 7.5, 0);

        // 200 m east-west by 100 m north-south
        static List<PointLatLngAlt> Rectangle()
        {
            return new List<PointLatLngAlt> { SW, SW.gps_offset(200, 0), SW.gps_offset(200, 100), SW.gps_offset(0, 100) };
        }

        static List<PointLatLngAlt> Survey(double spacing, double angle = 0, int start = 0, double overshoot = 0)
        {
            return Grid.CreateGrid(Rectangle(), 100, spacing, 30, angle, overshoot, overshoot, 0, (float)overshoot, start, null, 3, false);
        }

        [TestMethod]
        public void SurveyItem_FliesLanesOverItsSquareAndTriggersTheCamera()
        {
            var item = new SurveyMissionItem(SW, 100) { Spacing = 45, TrigDist = 30, Overshoot = 20 };
            item.Update();
            Assert.AreEqual(5 * 4, item.Grid.Count); // 200 m square, lanes 45 m apart: S, SM, ME, E each
            Assert.AreEqual(40000, item.AreaCoverage, 200);
            var commands = item.GenerateWaypoints();
            Assert.AreEqual(5 * 6, commands.Count);
            Assert.AreEqual(10, commands.Count(c => c.id == Trigger));
            // per lane: S, SM (camera on at the trigger distance), ME, E (camera off)
            CollectionAssert.AreEqual(new[] { Waypoint, Waypoint, Trigger, Waypoint, Waypoint, Trigger }, commands.Take(6).Select(c => c.id).ToArray());
            Assert.AreEqual("StartT", commands[1].Tag);
            Assert.AreEqual(30f, commands[2].p1);
            Assert.AreEqual("StopT", commands[4].Tag);
            Assert.AreEqual(0f, commands[5].p1);

            item.CalculateFootPrints = true;
            item.Update();
            Assert.AreEqual(5 * 7, item.ImagesCount); // a photo every 30 m along each 200 m lane
            Assert.AreEqual(item.ImagesCount, item.FootPrintPoints.Count);

            item.Overshoot = 0; // camera on once at the start, off at the end
            commands = item.GenerateWaypoints();
            Assert.AreEqual(5 * 2 + 2, commands.Count);
            Assert.AreEqual(30f, commands[1].p1);
            Assert.AreEqual(Trigger, commands.Last().id);
            Assert.AreEqual(0f, commands.Last().p1);
        }

        [TestMethod]
        public void CorridorItem_FliesParallelLanesAlongItsLine()
        {
            var item = new CorridorMissionItem(SW, 100) { isGrid = true, Width = 100, Spacing = 40, TrigDist = 25, Overshoot = 0 };
            item.Update();
            // lanes at -40, 0 and 40 m beside the 200 m south-north line, back and forth, with its middle point as a bend
            CollectionAssert.AreEqual(new[] { "S", "M", "E", "S", "M", "E", "S", "M", "E" }, item.Grid.Select(p => p.Tag).ToArray());
            Assert.AreEqual(40, item.Grid[2].GetDistance(item.Grid[3]), 0.5);
            var commands = item.GenerateWaypoints();
            Assert.AreEqual(9 + 2, commands.Count); // camera on after the first waypoint, off at the end
            Assert.AreEqual(Trigger, commands[1].id);
            Assert.AreEqual(25f, commands[1].p1);
            Assert.AreEqual(Trigger, commands.Last().id);
            Assert.AreEqual(0f, commands.Last().p1);

            item.isGrid = false;
            item.Update();
            Assert.AreEqual(3, item.Grid.Count);

            item.isGrid = true;
            item.Overshoot = 10; // per lane: S, SM + camera on, bend, ME, E + camera off
            CollectionAssert.AreEqual(new[] { Waypoint, Waypoint, Trigger, Waypoint, Waypoint, Waypoint, Trigger },
                item.GenerateWaypoints().Take(7).Select(c => c.id).ToArray());
        }

        [TestMethod]
        public void LidarCalibration_LoitersOnTheWayAndCopesWithNoLanes()
        {
            var corridor = new CorridorMissionItem(SW, 1500) { EnableCalibrationShapes = true };   // a 3000 m line
            corridor.Camera.payloadType = PhotoCamera.PayloadType.Lidar;
            var commands = corridor.GenerateWaypoints();
            int calibration = commands.FindIndex(c => c.p1 == 60);   // the loiter after 2000 m
            Assert.AreEqual(2000, SW.gps_offset(0, -1500).GetDistance(commands[calibration].toLatLonAlt()), 5);
            Assert.AreEqual(Waypoint, commands[calibration + 1].id);
            Assert.AreEqual(1000, commands[calibration].toLatLonAlt().GetDistance(commands[calibration + 1].toLatLonAlt()), 5);

            corridor.Bounds.Clear();
            Assert.AreEqual(0, corridor.GenerateWaypoints().Count(c => c.id == Waypoint));
            var survey = new SurveyMissionItem { EnableCalibrationShapes = true };
            survey.Camera.payloadType = PhotoCamera.PayloadType.Lidar;
            Assert.AreEqual(0, survey.GenerateWaypoints().Count(c => c.id == Waypoint));
        }

        [TestMethod]
        public void Survey_LanesCoverTheRectangleAtTheSpacing()
        {
            var grid = Survey(30); // 200 m wide: 7 south-north lanes, 30 m apart, 10 m from the sides
            Assert.AreEqual(14, grid.Count);
            for (int i = 0; i < grid.Count; i += 2)
            {
                Assert.AreEqual("S", grid[i].Tag);
                Assert.AreEqual("E", grid[i + 1].Tag);
                Assert.AreEqual(100, grid[i].GetDistance(grid[i + 1]), 0.5);
                if (i > 0)
                    Assert.AreEqual(30, grid[i - 1].GetDistance(grid[i]), 0.3);
            }
            Assert.AreEqual(10, SW.GetDistance(new PointLatLngAlt(SW.Lat, grid[0].Lng)), 0.5);
            Assert.AreEqual(4 * 2, Survey(30, 90).Count); // 100 m high: 4 west-east lanes

            var overshoot = Survey(30, 0, 0, 20);
            CollectionAssert.AreEqual(new[] { "S", "SM", "ME", "E" }, overshoot.Take(4).Select(p => p.Tag).ToArray());
            Assert.AreEqual(140, overshoot[0].GetDistance(overshoot[3]), 0.5);
        }

        [TestMethod]
        public void Survey_StartsAtTheChosenCorner()
        {
            var centre = SW.gps_offset(100, 50);
            // 0: west lane from the south, 1: west lane from the north, 2: east lane from the south, 3: east lane from the north
            for (int start = 0; start < 4; start++)
            {
                var first = Survey(30, 0, start)[0];
                Assert.AreEqual(start >= 2, first.Lng > centre.Lng, "start " + start);
                Assert.AreEqual(start % 2 == 1, first.Lat > centre.Lat, "start " + start);
            }
            // -1: the corner nearest the previous point
            var next = Grid.CreateGrid(Rectangle(), 100, 30, 30, 0, 0, 0, 0, 0, -1, SW.gps_offset(250, 120), 3, false);
            Assert.IsTrue(next[0].Lng > centre.Lng && next[0].Lat > centre.Lat);
        }

        [TestMethod]
        public void Survey_LanesRunAlongTheAngle()
        {
            foreach (double angle in new[] { 0.0, 30.0, 90.0, 135.0 })
            {
                var grid = Survey(30, angle);
                for (int i = 0; i < grid.Count; i += 2)
                {
                    double expected = angle + (i / 2 % 2) * 180; // back and forth
                    Assert.AreEqual(0, Math.IEEERemainder(grid[i].GetBearing(grid[i + 1]) - expected, 360), 0.5, "angle " + angle);
                }
            }
        }

        [TestMethod]
        public void PolygonArea_InSquareMetres()
        {
            Assert.AreEqual(20000, GridHelpers.CalculatePolygonArea(Rectangle()), 100);
            var triangle = new List<PointLatLngAlt> { SW, SW.gps_offset(300, 0), SW.gps_offset(0, 200) };
            Assert.AreEqual(30000, GridHelpers.CalculatePolygonArea(triangle), 150);
            Assert.AreEqual(0, GridHelpers.CalculatePolygonArea(Rectangle().Take(2).ToList()));
        }

        [TestMethod]
        public void BadSpacing_GivesNoLanes()
        {
            foreach (double bad in new[] { 0, -10, double.NaN, double.PositiveInfinity })
            {
                Assert.AreEqual(0, Survey(bad).Count);
                Assert.AreEqual(0, Grid.CreateCorridor(Rectangle().Take(2).ToList(), 100, bad, 100, 0, 0, 3, false).Count);
                // a bad trigger distance leaves out only the photos
                var full = Grid.CreateGridFull(Rectangle(), 100, 30, bad, bad, 0, 0, 0, 0, 0, 0, null, 3, false);
                int images = -1;
                Grid.GenerateFootprintPoints(full, ref images);
                Assert.AreEqual(14, full.Count);
                Assert.AreEqual(0, images);
            }
            var item = new SurveyMissionItem(SW, 100) { Spacing = 0 };
            item.Update();
            Assert.AreEqual(0, item.Grid.Count);
        }
    }
}
