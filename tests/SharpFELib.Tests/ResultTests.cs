/*
 * Checks the files and figures a solved model hands out. It tests the line-by-line layout of
 * SaveVtk's legacy VTK file for quads, for triangles and for a node list with an unused node, and
 * the tab-separated sections of SaveInfoCad. It also tests the load and force sums from
 * GetLoadsSum and GetForcesSum and the sums and extremes stored on the load case.
 */
using System;
using System.Globalization;
using System.IO;
using SharpFELib;
using Xunit;

namespace SharpFELib.Tests
{
    public class ResultTests
    {
        [Fact]
        public void SaveVtkWritesTheGridAndTheFirstLoadCasesDisplacements()
        {
            // 2 x 2 quads: 9 points, the centre node 5 the only one free in Tz.
            FESystem fe = Models.SquarePlate("4KirchhoffPlate2D", 2);
            Assert.True(fe.CalcLinearStatic());
            // A new GUID name keeps test runs from sharing the file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vtk");

            Assert.True(fe.SaveVtk(file));

            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal("# vtk DataFile Version 2.0", lines[0]);
            Assert.Equal("DATASET UNSTRUCTURED_GRID", lines[3]);
            Assert.Equal("POINTS 9 float", lines[4]);
            Assert.Equal("0.5 0.5 0", lines[9]);
            // Four quads at 1 + 4 numbers each give 20 values. Point ids start at 0, so element 1
            // on nodes 1, 2, 5, 4 is written 0 1 4 3.
            Assert.Equal("CELLS 4 20", lines[14]);
            Assert.Equal("4 0 1 4 3", lines[15]);
            Assert.Equal("CELL_TYPES 4", lines[19]);
            // 9 is the VTK quad cell type.
            Assert.Equal("9", lines[20]);
            Assert.Equal("POINT_DATA 9", lines[24]);
            Assert.Equal("defo 3 9 float", lines[26]);
            Assert.Equal(36, lines.Length);
            double w = double.Parse(lines[31].Split(' ')[0], CultureInfo.InvariantCulture);
            // Row 4, column 0 of ResultMatrix is the centre's Tz, and the file must give it back
            // exactly.
            Assert.Equal(fe.LoadcaseList[0].ResultMatrix[4, 0], w);
            Assert.True(w > 0);

            // The folder under the temp path is never created, so the write fails and SaveVtk
            // returns false rather than throwing.
            Assert.False(fe.SaveVtk(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "plate.vtk")));

            // Two triangles are written as such, and a spring beside them is no cell.
            fe = Models.SquarePlate("3Plane2D", 1);
            // The spring joins nodes 1 and 4 with material 1 and profile 1.
            fe.AddElement1D("Spring_TzRxRy", 1, 4, 1, 1);
            Assert.True(fe.CalcLinearStatic());
            Assert.True(fe.SaveVtk(file));
            lines = File.ReadAllLines(file);
            File.Delete(file);
            // Each triangle is 1 + 3 numbers, 8 in all, with VTK type 5; the spring adds no cell,
            // and the point data follows the two cell types.
            Assert.Equal(new[] { "CELLS 2 8", "3 0 1 3", "3 0 3 2", "CELL_TYPES 2", "5", "5", "POINT_DATA 4" }, lines[9..16]);

            // Nodes 11 to 14 after node 99, which no element uses: point ids are places in
            // NodeList, and node 99 is written as not moved.
            fe = new FESystem();
            fe.AddNode(99, 5, 5, 0);
            for (int n = 0; n < 4; n++)
            {
                // n % 2 and n / 2 put nodes 11 to 14 on the corners of a unit square, row by row.
                fe.AddNode(11 + n, n % 2, n / 2, 0);
                fe.AddBearing(11 + n, true, true, false, n > 0, n > 0, true);
            }
            fe.AddElement2D("4KirchhoffPlate2D", 11, 12, 14, 13, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("plate", 0.01, 0, 0, 0));
            fe.AddLoad(fe.AddLoadCase("p"), LoadType.SurfaceLoad, 1, 1, 0, 0, 1, 0, 0, 0);
            Assert.True(fe.CalcLinearStatic());
            Assert.True(fe.SaveVtk(file));
            lines = File.ReadAllLines(file);
            File.Delete(file);
            // Node 99 is point 0, so nodes 11, 12, 14, 13 become 1 2 4 3.
            Assert.Equal("4 1 2 4 3", lines[11]);
            // With five points the displacement lines start at 17 with node 99's. That node has no
            // element and stays 0 0 0, and the file ends after 22 lines.
            Assert.Equal("0 0 0", lines[17]);
            Assert.Equal(22, lines.Length);
        }

        [Fact]
        public void SaveInfoCadWritesEachSectionWithOneLineAnItem()
        {
            // The culture is fixed so that numbers in the expected lines use a point as the
            // decimal sign on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            FESystem fe = new FESystem();
            for (int i = 0; i < 4; i++) fe.AddNode(i % 2, i / 2, 0);
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0);
            int prof = fe.AddProfile("plate", 0.01, 0, 0, 0);
            fe.AddElement2D("4MindlinPlate2D", 1, 2, 4, 3, mat, prof);
            // The triangle's fourth node is given as -1, as the expected line shows.
            fe.AddElement2D("3Plane2D", 1, 2, 4, -1, mat, prof);
            fe.AddElement1D("Spring_TzRxRy", 1, 2, mat, prof);
            fe.AddBearing(1, false, true, false, true, true, true);
            fe.AddCoupling(2, 3, true, false, false, false, false, false);
            fe.AddLoad(fe.AddLoadCase("pressure"), LoadType.SurfaceLoad, 1, 1, 0, 0, 1, 0, 0, 0);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

            Assert.True(fe.SaveInfoCad(file));

            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // Area elements come before the spring, each numbered in the order it was added. In
            // the bearing line a held direction shows F and a free one shows -.
            Assert.Equal(new[]
            {
                "# material",
                "mat\t1\tsteel\t200000000\t0.3\t78.5\t0",
                "# profile",
                "prof\t1\tplate\t0.01\t0\t0\t0",
                "# nodes",
                "1\t0\t0\t0",
                "2\t1\t0\t0",
                "3\t0\t1\t0",
                "4\t1\t1\t0",
                "# elements fläche",
                "1\tPV43\t1\t2\t4\t3\t-1\t-1\t-1\t-1\t1",
                "2\tPD33\t1\t2\t4\t-1\t-1\t-1\t-1\t-1\t1",
                "# elements stab",
                "3\tRF\t1\t2\t0\t1",
                "# bearings",
                "1\t0\t0\t0\tF\t-\tF\t-\t-\t-\tNie",
                "# couplings",
                "coupling\t2\t3\tTrue\tFalse\tFalse\tFalse\tFalse\tFalse",
                "# loadcases",
                "loadcase\t1\tpressure",
                "# loads",
                "load\t1\tSurfaceLoad\t1\t1\t0\t0\t1\t0\t0\t0"
            }, lines);
        }

        [Fact]
        public void LoadAndForceSumsBalancePerDirection()
        {
            // Frame2D cantilever, q = -5 over 2: the support takes 10 up and a moment of 10;
            // the end moments of the load cancel.
            FESystem fe = Models.Cantilever2D("Frame2D");
            Assert.True(fe.CalcLinearStatic());
            FESystem.LoadCase lc = fe.LoadcaseList[0];
            double tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0;

            fe.GetLoadsSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            Assert.Equal(0, tx, 9);
            // q = -5 over length 2 gives -10 in y; the end moments of the line load cancel, so rx
            // is 0.
            Assert.Equal(-10, ty, 9);
            Assert.Equal(0, rx, 9);

            fe.GetForcesSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            Assert.Equal(0, tx, 9);
            Assert.Equal(10, ty, 9);
            // The support gives 10 back upwards and a moment of 5 * 4 / 2 = 10.
            Assert.Equal(10, rx, 9);
            // The directions a Frame2D model lacks must sum to exactly 0.
            Assert.Equal(0, tz + ry + rz);
        }

        [Fact]
        public void FillResultsGivesSumsAndExtremesWithZeroForMissingDirections()
        {
            FESystem fe = Models.Cantilever2D("Frame2D");
            Assert.True(fe.CalcLinearStatic());
            FESystem.LoadCase lc = fe.LoadcaseList[0];

            Assert.Equal(-10, lc.LoadSumTy, 9);
            Assert.Equal(10, lc.ForcesSumTy, 9);
            Assert.Equal(10, lc.ForcesSumRx, 9);
            // The tip goes down 5e-4 while the clamped end stays at 0, so Ty runs from -5e-4 to 0.
            Assert.Equal(-5e-4, lc.MinTy, 12);
            Assert.Equal(0, lc.MaxTy, 12);
            Assert.Equal(-1.0 / 3.0 * 1e-3, lc.MinRx, 12);
            // Directions that have no values in this model report 0 as both minimum and maximum.
            Assert.Equal(new[] { 0.0, 0, 0, 0, 0, 0 }, new[] { lc.MinTz, lc.MaxTz, lc.MinRy, lc.MaxRy, lc.MinRz, lc.MaxRz });
        }
    }
}
