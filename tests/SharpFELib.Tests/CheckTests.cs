/*
 * Runs Check without solving and tests what it sets: the status, the dof layout, the numbering of
 * free dofs in each node's DgofList and the summary messages. Further cases break a valid truss in
 * one way each and expect an error message. Others follow couplings between coincident nodes
 * through to shared dof numbers. The last ones test the numbers the Add calls hand out and how the
 * TryAdd calls reuse nodes and bearings.
 */
using System.Collections.Generic;
using SharpFELib;
using Xunit;

namespace SharpFELib.Tests
{
    public class CheckTests
    {
        [Fact]
        public void CheckOfAValidModelIsOkAndNumbersItsDofs()
        {
            List<string> messages = new List<string>();
            FESystem fe = Models.TrussBar(messages);

            fe.Check();

            Assert.Equal(SystemStatus.Ok, fe.Status);
            // Truss2D gives two dofs a node, Tx and Ty. Only node 2's x is free, so there is one
            // global dof, and the complete count is 2 nodes x 2 = 4.
            Assert.Equal(FESystem.DGOF.DGOF2_TxTy, fe.DgofType);
            Assert.Equal(2, fe.DgofPerNode);
            Assert.Equal(1, fe.GlobalDgof);
            Assert.Equal(4, fe.TotalDgof);
            // DgofList holds -1 for a held direction and a number from 1 for a free one.
            Assert.Equal(new List<int> { -1, -1 }, fe.NodeList[0].DgofList);
            Assert.Equal(new List<int> { 1, -1 }, fe.NodeList[1].DgofList);
            Assert.Contains("The input was checked and no error found.", messages);
            Assert.Contains("Nodes:  2", messages);
            Assert.Contains("Bearings:  2", messages);
            Assert.Contains("1D Elements: 1  2D Elements:  0", messages);
            Assert.Contains("NodeLoads: 1   Element Loads:  0", messages);
            // The summary text starts with these lines, each label padded to its column.
            Assert.Contains(messages, m => m.StartsWith("2D/3D                        1/0\nNodes                           2\n"));
            // No message may keep an unfilled format brace.
            Assert.DoesNotContain(messages, m => m.Contains("{"));
        }

        [Theory]
        [InlineData("no nodes", "Node list is empty")]
        [InlineData("unknown type", "Unknown Element")]
        [InlineData("duplicate node", "Node 1 already defined")]
        [InlineData("two layouts", "Coord count does not match with DGOF size in Node {0}")]
        [InlineData("far coupling", "Coupling Nodes 2 & 3  are invalid or in wrong distance")]
        [InlineData("duplicate load case", "Loadcase id 1 already defined")]
        public void CheckReportsModelErrors(string fault, string message)
        {
            List<string> messages = new List<string>();
            FESystem fe = Models.TrussBar(messages);

            // Each case spoils the valid truss in one way before Check.
            switch (fault)
            {
                case "no nodes":
                    fe.NodeList.Clear();
                    break;
                case "unknown type":
                    // A type name that Check does not know.
                    fe.ElementList[0].ElementType = "Truss9D";
                    break;
                case "duplicate node":
                    // Adding with number 1 clashes with node 1, which TrussBar already made.
                    fe.AddNode(1, 5, 5, 0);
                    break;
                case "two layouts":
                    int n3 = fe.AddNode(4, 0, 0);
                    // Frame2D has three dofs a node, so node 2 would need both the truss's two and
                    // the frame's three.
                    fe.AddElement1D("Frame2D", 2, n3, 1, 1);
                    break;
                case "far coupling":
                    // Node 4 lies 0.01 off node 2, and the coupling between them is reported as
                    // invalid or too far apart.
                    int n4 = fe.AddNode(2, 0.01, 0);
                    fe.AddElement1D("Truss2D", 1, n4, 1, 1);
                    fe.AddCoupling(2, n4, true, true, false, false, false, false);
                    break;
                case "duplicate load case":
                    // TrussBar's own load case already has number 1.
                    fe.AddLoadCase(1, "again");
                    break;
            }

            fe.Check();

            Assert.Equal(SystemStatus.HasError, fe.Status);
            Assert.Contains(message, messages);
        }

        [Fact]
        public void CoupledCoincidentNodesShareTheirCoupledDofs()
        {
            List<string> messages = new List<string>();
            FESystem fe = Models.TrussBar(messages);
            // A second bar ends at a new node on top of node 2, coupled to it in x only.
            int n3 = fe.AddNode(2, 0, 0);
            int n4 = fe.AddNode(4, 0, 0);
            fe.AddElement1D("Truss2D", n3, n4, 1, 1);
            fe.AddBearing(n4, true, false, true, true, true, true);
            fe.AddCoupling(2, n3, true, false, false, false, false, false);

            fe.Check();

            Assert.Equal(SystemStatus.Ok, fe.Status);
            // Node 3 borrows node 2's x number 1 and gets its own y as 2. Node 4, held in y, takes
            // 3 for x, so there are 3 free dofs out of 4 x 2 = 8 in all.
            Assert.Equal(new List<int> { 1, -1 }, fe.NodeList[1].DgofList);
            Assert.Equal(new List<int> { 1, 2 }, fe.NodeList[2].DgofList);
            Assert.Equal(new List<int> { 3, -1 }, fe.NodeList[3].DgofList);
            Assert.Equal(3, fe.GlobalDgof);
            Assert.Equal(8, fe.TotalDgof);
        }

        [Theory]
        // 2 ties x to 3 and 3 ties y to 1: 2 keeps its own y.
        [InlineData(new[] { 1, 3, 0, 1, 2, 3, 1, 0 }, new[] { 3, 4 })]
        // 2 ties x to 1 and y only to the closed loop 2-3-4, which reaches no numbered node.
        [InlineData(new[] { 1, 2, 1, 0, 2, 3, 1, 1, 3, 4, 1, 1, 4, 2, 1, 1 }, new[] { 1, 3 })]
        // 3 leads nowhere, 4 leads on to 1.
        [InlineData(new[] { 2, 3, 1, 1, 2, 4, 1, 1, 4, 1, 1, 1 }, new[] { 1, 2 })]
        public void CouplingChainsTieOnlyTheDirectionsTheirCouplingsTie(int[] couplings, int[] node2Dofs)
        {
            // Nodes 1 to 4 lie on each other, each with a bar to the held node 5. Each group of
            // four numbers is a coupling: two nodes, x tied, y tied.
            FESystem fe = new FESystem();
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0);
            int prof = fe.AddProfile("bar", 0.01, 0, 0, 0);
            for (int n = 1; n <= 4; n++) fe.AddNode(0, 0, 0);
            fe.AddNode(1, 0, 0);
            for (int n = 1; n <= 4; n++) fe.AddElement1D("Truss2D", n, 5, mat, prof);
            // Node 5 is held in all directions, so only nodes 1 to 4 carry free dofs; node 1 is
            // numbered first and takes 1 and 2 in each case.
            fe.AddBearing(5, false, false, false, false, false, false);
            fe.AddLoadCase("lc");
            // Couplings are read four numbers at a time: two node numbers, then 1 for x tied and 1
            // for y tied.
            for (int c = 0; c < couplings.Length; c += 4)
                fe.AddCoupling(couplings[c], couplings[c + 1], couplings[c + 2] == 1, couplings[c + 3] == 1, false, false, false, false);

            fe.Check();

            Assert.Equal(SystemStatus.Ok, fe.Status);
            Assert.Equal(new List<int> { 1, 2 }, fe.NodeList[0].DgofList);
            Assert.Equal(new List<int>(node2Dofs), fe.NodeList[1].DgofList);
        }

        [Fact]
        public void NumbersGivenByTheLibraryFollowTheHighestNumberInUse()
        {
            // One of each is added under number 2, so Count + 1 would give 2 again.
            FESystem fe = new FESystem();
            fe.AddNode(2, 0, 0, 0);
            fe.AddMaterial(2, "steel", 2e8, 0.3, 78.5, 0);
            fe.AddProfile(2, "bar", 0.01, 0, 0, 0);
            fe.AddLoadCase(2, "lc");
            // Element 2 names node 3 before it exists; the Ok status at the end shows Check only
            // needs it in place by then.
            fe.AddElement1D(2, "Truss2D", 2, 3, 2, 2);

            // Each list's next number is one above its highest, here 2, whatever its Count.
            Assert.Equal(3, fe.AddNode(2, 0, 0));
            // TryAddNode finds no node within 0.01 of (4, 0, 0) and makes node 4; the next call
            // makes node 5.
            Assert.Equal(4, fe.TryAddNode(4, 0, 0, 0.01));
            Assert.Equal(5, fe.TryAddNode(6, 0, 0));
            Assert.Equal(3, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0));
            Assert.Equal(3, fe.AddProfile("bar", 0.01, 0, 0, 0));
            Assert.Equal(3, fe.AddLoadCase("lc"));
            Assert.Equal(3, fe.AddElement1D("Truss2D", 3, 4, 3, 3));
            // Element numbers follow the same rule: 3, then 4.
            Assert.Equal(4, fe.AddElement1D("Truss2D", 4, 5, 3, 3));

            fe.AddBearing(2, false, false, false, false, false, false);
            fe.Check();

            Assert.Equal(SystemStatus.Ok, fe.Status);
        }

        [Fact]
        public void TryAddNodeReusesNodesWithinToleranceAndTryAddBearingUpdates()
        {
            FESystem fe = new FESystem();
            int n1 = fe.TryAddNode(1, 2, 3, 0.01);

            // 1.005 is within 0.01 of the first node, so its number comes back; 1.02 is not and
            // makes a second node.
            Assert.Equal(n1, fe.TryAddNode(1.005, 2, 3, 0.01));
            Assert.NotEqual(n1, fe.TryAddNode(1.02, 2, 3, 0.01));
            Assert.Equal(2, fe.NodeList.Count);

            fe.TryAddBearing(n1, false, false, false, false, false, false);
            // A second TryAddBearing on the same node replaces its flags instead of adding another
            // bearing.
            fe.TryAddBearing(n1, true, false, true, true, true, true);

            Assert.Single(fe.BearingList);
            Assert.True(fe.BearingList[0].Tx);
            Assert.False(fe.BearingList[0].Ty);
        }
    }
}
