using SharpFELib;
using Xunit;

namespace SharpFELib.Tests
{
    public class ElementTests
    {
        private static double TipOf(FESystem fe, int node, int dof)
        {
            Assert.True(fe.CalcLinearStatic());
            return Models.NodeResult(fe, node)[dof];
        }

        [Fact]
        public void Truss3DBarsCarryANodeLoadAlongTheirAxes()
        {
            // Node 1 at the origin, bars of length 1 to held nodes on the three axes: only the
            // bar along x takes Fx = 10, EA / L = 2e6.
            FESystem fe = new FESystem();
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0);
            int prof = fe.AddProfile("bar", 0.01, 0, 0, 0);
            fe.AddNode(0, 0, 0);
            fe.AddNode(1, 0, 0);
            fe.AddNode(0, 1, 0);
            fe.AddNode(0, 0, 1);
            for (int n = 2; n <= 4; n++)
            {
                fe.AddElement1D("Truss3D", 1, n, mat, prof);
                fe.AddBearing(n, false, false, false, false, false, false);
            }
            fe.AddLoad(fe.AddLoadCase("F"), LoadType.NodeLoad, 1, 1, 10, 0, 0, 0, 0, 0);

            Assert.Equal(5e-6, TipOf(fe, 1, 0), 15);
        }

        [Fact]
        public void Truss2DSelfWeightAddsUpToTheBarsWeight()
        {
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(4, 0, 0);
            fe.AddElement1D("Truss2D", 1, 2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("bar", 0.01, 0, 0, 0));
            fe.AddBearing(1, false, false, false, false, false, false);
            fe.AddBearing(2, true, false, false, false, false, false);
            fe.AddLoad(fe.AddLoadCase("g"), LoadType.SelfWeight, 0, 0, 0, -1, 0, 0, 0, 0);

            Assert.True(fe.CalcLinearStatic());

            double tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0;
            fe.GetLoadsSum(fe.LoadcaseList[0], ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            // 78.5 * 0.01 * 4
            Assert.Equal(-3.14, ty, 12);
        }

        [Fact]
        public void Beam2DCantileverBendsLikeFrame2D()
        {
            // q L^3 / 6EI turns the tip clockwise; the self weight 78.5 * 0.01 gives w L^4 / 8EI.
            FESystem fe = Models.Cantilever2D("Beam2D");
            fe.AddLoad(fe.AddLoadCase("g"), LoadType.SelfWeight, 0, 0, 0, -1, 0, 0, 0, 0);

            Assert.Equal(-5e-4, TipOf(fe, 2, 1), 10);
            Assert.Equal(-1.0 / 3000, Models.NodeResult(fe, 2)[2], 10);
            Assert.Equal(-7.85e-5, Models.NodeResult(fe, 2, 1)[1], 12);
        }

        [Fact]
        public void SpringTakesHalfItsLineLoadAtEachNode()
        {
            // The spring's Tz stiffness is E = 2e8, the free node takes -5 * 2 / 2.
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(2, 0, 0);
            fe.AddElement1D("Spring_TzRxRy", 1, 2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("spring", 0.01, 1e-4, 1e-4, 0));
            fe.AddBearing(1, false, false, false, false, false, false);
            fe.AddLoad(fe.AddLoadCase("q"), LoadType.LineLoad, 1, 1, 0, 0, -5, 0, 0, 0);

            Assert.Equal(-2.5e-8, TipOf(fe, 2, 0), 15);
        }

        [Theory]
        [InlineData("Beam2D")]
        [InlineData("Frame2D")]
        [InlineData("Frame3D")]
        public void ColumnsSelfWeightDoesNotBendThem(string type)
        {
            // A column 2 high, held at its foot and in y (and Frame3D's torsion) at its head:
            // the weight 78.5 * 0.01 * 2 runs down its axis into the two supports.
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(0, 2, 0);
            fe.AddElement1D(type, 1, 2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("beam", 0.01, 1e-4, 2e-4, 3e-4));
            fe.AddBearing(1, false, false, false, false, false, false);
            fe.AddBearing(2, true, false, true, true, false, true);
            fe.AddLoad(fe.AddLoadCase("g"), LoadType.SelfWeight, 0, 0, 0, -1, 0, 0, 0, 0);

            Assert.Equal(0, TipOf(fe, 2, 0), 15);
            double tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0;
            fe.GetForcesSum(fe.LoadcaseList[0], ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            Assert.Equal(1.57, ty, 12);
        }

        [Fact]
        public void Frame3DCantileverBendsAboutBothAxes()
        {
            // q L^4 / 8EI: EIz = 6e4 for y, EIy = 4e4 for z; the free end holds only Rx.
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(2, 0, 0);
            fe.AddElement1D("Frame3D", 1, 2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("beam", 0.01, 1e-4, 2e-4, 3e-4));
            fe.AddBearing(1, false, false, false, false, false, false);
            fe.AddBearing(2, true, true, true, false, true, true);
            fe.AddLoad(fe.AddLoadCase("q"), LoadType.LineLoad, 1, 1, 0, -5, -5, 0, 0, 0);

            Assert.Equal(-80.0 / 4.8e5, TipOf(fe, 2, 1), 12);
            Assert.Equal(-2.5e-4, Models.NodeResult(fe, 2)[2], 12);
        }

        [Fact]
        public void Frame3DSlopingInYAndZBendsLikeABarAlongX()
        {
            // Length 2, tip rotations held: P L^3 / 12EI with EI = 4e4.
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(0, 1.41421356, 1.41421356);
            fe.AddElement1D("Frame3D", 1, 2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("beam", 0.01, 1e-4, 2e-4, 2e-4));
            fe.AddBearing(1, false, false, false, false, false, false);
            fe.AddBearing(2, true, true, true, false, false, false);
            fe.AddLoad(fe.AddLoadCase("P"), LoadType.NodeLoad, 2, 2, -10, 0, 0, 0, 0, 0);

            Assert.Equal(-80.0 / 4.8e5, TipOf(fe, 2, 0), 10);
        }

        [Theory]
        [InlineData("4Plane2D", 1e-6)]
        [InlineData("4KirchhoffPlate3D", 9.1e-9)]
        public void InPlaneStripStretches(string type, double expected)
        {
            // Two elements 2 long and 1 high, the left nodes held in x and one in y, 0.5 in x on
            // each right node: plane stress F L / (E h t), plane strain F L (1 - nu^2) / (E h).
            FESystem fe = new FESystem();
            for (int j = 0; j <= 1; j++)
                for (int i = 0; i <= 2; i++)
                    fe.AddNode(i, j, 0);
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0);
            int prof = fe.AddProfile("sheet", 0.01, 0, 0, 0);
            fe.AddElement2D(type, 1, 2, 5, 4, mat, prof);
            fe.AddElement2D(type, 2, 3, 6, 5, mat, prof);
            fe.AddBearing(1, false, false, true, true, true, true);
            fe.AddBearing(4, false, true, true, true, true, true);
            int lc = fe.AddLoadCase("F");
            fe.AddLoad(lc, LoadType.NodeLoad, 3, 3, 0.5, 0, 0, 0, 0, 0);
            fe.AddLoad(lc, LoadType.NodeLoad, 6, 6, 0.5, 0, 0, 0, 0, 0);

            Assert.Equal(expected, TipOf(fe, 3, 0), 15);
            Assert.Equal(expected, Models.NodeResult(fe, 6)[0], 15);
        }

        [Fact]
        public void PlaneStrainSquareShearsByG()
        {
            // A unit square held at the bottom and in y at the top, 0.5 in x on each top node:
            // pure shear, u = F / G with G = E / (2 (1 + nu)).
            FESystem fe = new FESystem();
            fe.AddNode(0, 0, 0);
            fe.AddNode(1, 0, 0);
            fe.AddNode(1, 1, 0);
            fe.AddNode(0, 1, 0);
            fe.AddElement2D("4KirchhoffPlate3D", 1, 2, 3, 4, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("sheet", 0.01, 0, 0, 0));
            fe.AddBearing(1, false, false, true, true, true, true);
            fe.AddBearing(2, false, false, true, true, true, true);
            fe.AddBearing(3, true, false, true, true, true, true);
            fe.AddBearing(4, true, false, true, true, true, true);
            fe.AddLoad(fe.AddLoadCase("F"), LoadType.NodeLoad, 3, 4, 0.5, 0, 0, 0, 0, 0);

            Assert.Equal(1.3e-8, TipOf(fe, 3, 0), 15);
            Assert.Equal(1.3e-8, Models.NodeResult(fe, 4)[0], 15);
        }

        [Theory]
        [InlineData(false, 0.00406)]
        [InlineData(true, 0.00126)]
        public void MindlinPlateMatchesThinPlateTheory(bool clamped, double coefficient)
        {
            // coefficient q a^4 / D with D = E t^3 / (12 (1 - nu^2))
            double expected = coefficient / (2e8 * 1e-6 / (12 * 0.91));
            FESystem fe = Models.SquarePlate("4MindlinPlate2D", 8, clamped);

            Assert.InRange(TipOf(fe, 41, 0), expected * 0.97, expected * 1.03);

            // Node 39 at (0.25, 0.5) and node 23 at (0.5, 0.25), where w grows towards the centre,
            // turn as the Kirchhoff plate does: -dw/dx first, then -dw/dy.
            Assert.True(Models.NodeResult(fe, 39)[1] < 0);
            Assert.True(Models.NodeResult(fe, 23)[2] < 0);
            Assert.Equal(0, Models.NodeResult(fe, 39)[2], 12);
        }
    }
}
