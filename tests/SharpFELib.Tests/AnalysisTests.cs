/*
 * Runs CalcLinearStatic on small models and checks displacements, support forces and load sums
 * against hand formulas for a bar, a cantilever, a coupled beam and a square plate. Other cases
 * check that each load case keeps its own results and that a second run repeats the first. They
 * also check that a model failing Check is not solved, and that a line load handed over as edge
 * cuts lands on the element's nodes.
 */
using System.Collections.Generic;
using SharpFELib;
using Xunit;

namespace SharpFELib.Tests
{
    public class AnalysisTests
    {
        [Fact]
        public void TrussBarStretchesByFLOverEA()
        {
            FESystem fe = Models.TrussBar();

            Assert.True(fe.CalcLinearStatic());

            FESystem.LoadCase lc = fe.LoadcaseList[0];
            // F L / (E A) = 10 * 2 / (2e8 * 0.01)
            Assert.Equal(1e-5, Models.NodeResult(fe, 2)[0], 12);
            // The first entry of Forces has the opposite sign of the applied 10, matching the -10
            // and 10 the two sums give below.
            Assert.Equal(-10, lc.Forces[0], 9);
            double tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0;
            fe.GetForcesSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            Assert.Equal(-10, tx, 9);
            fe.GetLoadsSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            // The same six variables are reused: GetLoadsSum replaces the -10 that GetForcesSum
            // left in tx, since adding to it would give 0.
            Assert.Equal(10, tx, 9);
        }

        [Fact]
        public void Frame2DCantileverUnderLineLoad()
        {
            FESystem fe = Models.Cantilever2D("Frame2D");

            Assert.True(fe.CalcLinearStatic());

            // q L^4 / 8EI and q L^3 / 6EI with EI = 2e4, support moment q L^2 / 2
            double[] tip = Models.NodeResult(fe, 2);
            // With q = 5 and L = 2, 5 * 16 / (8 * 2e4) = 5e-4 downwards and 5 * 8 / (6 * 2e4) =
            // 1/3000 clockwise, so both come out negative.
            Assert.Equal(-5e-4, tip[1], 10);
            Assert.Equal(-1.0 / 3.0 * 1e-3, tip[2], 10);
            // The support moment is 5 * 4 / 2 = 10.
            Assert.Equal(10, fe.LoadcaseList[0].Forces[2], 8);
        }

        [Fact]
        public void LoadCasesGetTheirOwnResultsAndARepeatedRunAgrees()
        {
            FESystem fe = Models.TrussBar();
            int lc2 = fe.AddLoadCase("double");
            fe.AddLoad(lc2, LoadType.NodeLoad, 2, 2, 20, 0, 0, 0, 0, 0);

            Assert.True(fe.CalcLinearStatic());
            // ToArray copies the list, so the second run cannot change this snapshot and the last
            // assert compares two separate runs.
            double[] first = fe.LoadcaseList[1].ResultVect_Complete.ToArray();
            Assert.True(fe.CalcLinearStatic());

            // Index 2 is node 2's x with two dofs a node; the second case, with twice the load,
            // must give twice the displacement without mixing with the first.
            Assert.Equal(1e-5, fe.LoadcaseList[0].ResultVect_Complete[2], 12);
            Assert.Equal(2e-5, fe.LoadcaseList[1].ResultVect_Complete[2], 12);
            Assert.Equal(first, fe.LoadcaseList[1].ResultVect_Complete.ToArray());
        }

        [Fact]
        public void AModelThatFailsItsCheckIsNotAnalysed()
        {
            FESystem fe = Models.TrussBar();
            // Without bearings the bar is free to move; Check marks that as an error, and the load
            // and result vectors are left null, so nothing was assembled.
            fe.BearingList.Clear();

            Assert.False(fe.CalcLinearStatic());

            Assert.Equal(SystemStatus.HasError, fe.Status);
            Assert.Null(fe.LoadcaseList[0].LoadVect);
            Assert.Null(fe.LoadcaseList[0].ResultVect);
        }

        [Theory]
        [InlineData("4KirchhoffPlate2D", 0.01)]
        [InlineData("3Plane2D", 0.02)]
        public void SimplySupportedPlateMatchesNavier(string type, double tolerance)
        {
            FESystem fe = Models.SquarePlate(type, 8);

            Assert.True(fe.CalcLinearStatic());

            // 0.00406 q a^4 / D with D = E t^3 / (12 (1 - nu^2))
            double navier = 0.00406 / (2e8 * 1e-6 / (12 * 0.91));
            // With n = 8 there are 9 x 9 nodes; the centre at i = j = 4 is node 4 * 9 + 4 + 1 =
            // 41.
            double centre = Models.NodeResult(fe, 41)[0];
            Assert.InRange(centre, navier * (1 - tolerance), navier * (1 + tolerance));
            Assert.Equal(-1, fe.LoadcaseList[0].ForcesSumTz, 9);
            // The pressure 1 on the unit square totals 1, and the supports give it back as -1.
            Assert.Equal(1, fe.LoadcaseList[0].LoadSumTz, 9);
        }

        [Fact]
        public void NodesCoupledInEveryDirectionMoveTogether()
        {
            // Two Frame2D bars of length 1 meet at x = 1 in two nodes joined by a coupling; the
            // whole is a cantilever of length 2 with P = -1 at the tip.
            FESystem fe = new FESystem();
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0);
            int prof = fe.AddProfile("beam", 0.01, 1e-4, 0, 0);
            fe.AddElement1D("Frame2D", fe.AddNode(0, 0, 0), fe.AddNode(1, 0, 0), mat, prof);
            fe.AddElement1D("Frame2D", fe.AddNode(1, 0, 0), fe.AddNode(2, 0, 0), mat, prof);
            // Node numbers follow the order of the AddNode calls, so nodes 2 and 3 are the two at
            // x = 1.
            fe.AddCoupling(2, 3, true, true, true, true, true, true);
            // A false flag holds: node 1 is held in Tx, Ty and Rx, which clamps that end of the
            // beam.
            fe.AddBearing(1, false, false, true, false, true, true);
            fe.AddLoad(fe.AddLoadCase("P"), LoadType.NodeLoad, 4, 4, 0, -1, 0, 0, 0, 0);

            Assert.True(fe.CalcLinearStatic());

            Assert.Equal(Models.NodeResult(fe, 2), Models.NodeResult(fe, 3));
            // P x^2 (3L - x) / 6EI at x = 1 and P L^3 / 3EI at the tip, EI = 2e4
            Assert.Equal(-5.0 / 6.0 / 2e4, Models.NodeResult(fe, 3)[1], 12);
            Assert.Equal(-8.0 / 3.0 / 2e4, Models.NodeResult(fe, 4)[1], 12);
        }

        [Fact]
        public void LineLoadSpreadThroughCutsReachesTheElementNodes()
        {
            // One plate element of side 0.5, Tz held at its nodes; the load line y = 0.25 cuts
            // its left and right edges, 0.5 apart.
            FESystem fe = new FESystem();
            int n1 = fe.AddNode(0, 0, 0);
            int n2 = fe.AddNode(0.5, 0, 0);
            int n3 = fe.AddNode(0.5, 0.5, 0);
            int n4 = fe.AddNode(0, 0.5, 0);
            fe.AddElement2D("4KirchhoffPlate2D", n1, n2, n3, n4, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("plate", 0.01, 0, 0, 0));
            for (int n = n1; n <= n4; n++) fe.AddBearing(n, true, true, false, true, true, true);
            fe.AddLoad(fe.AddLoadCase("line"), LoadType.LineLoad, 1, 1, 0, 0, 2, 0, 0, 0);

            // The load line runs from x = -1 to x = 2 at y = 0.25, past both sides of the element.
            FESystem.Node loadStart = new FESystem.Node(fe, -1, 0.25, 0);
            FESystem.Node loadEnd = new FESystem.Node(fe, 2, 0.25, 0);
            // Each cut names the edge it crosses by two nodes, the point of the cut and the line's
            // ends: the left edge from node 4 to node 1, the right edge from node 2 to node 3.
            List<FESystem.EdgeCutInfo> cuts = new List<FESystem.EdgeCutInfo>
            {
                new FESystem.EdgeCutInfo(fe, fe.NodeList[3], fe.NodeList[0], new FESystem.Node(fe, 0, 0.25, 0), true, loadStart, loadEnd, false),
                new FESystem.EdgeCutInfo(fe, fe.NodeList[1], fe.NodeList[2], new FESystem.Node(fe, 0.5, 0.25, 0), true, loadStart, loadEnd, false)
            };
            FESystem.Load load = fe.LoadList[0];
            // The cuts are attached to the load by hand and bound to element 1 through ele.
            load.cuts.Add(new FESystem.LineLoadInfo(fe, cuts, load) { ele = 1 });

            Assert.True(fe.CalcLinearStatic());

            FESystem.LoadCase lc = fe.LoadcaseList[0];
            // The plate has three dofs a node with Tz first, so i * 3 is each node's Tz; 2 over
            // the cut length 0.5 is 1, and the line at mid-height splits it 0.25 to each node.
            for (int i = 0; i < 4; i++) Assert.Equal(0.25, lc.LoadVect_Complete[i * 3], 12);
            Assert.Equal(1, lc.LoadSumTz, 12);
            Assert.Equal(-1, lc.ForcesSumTz, 9);
        }
    }
}
