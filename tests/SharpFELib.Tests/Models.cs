using System.Collections.Generic;
using SharpFELib;

namespace SharpFELib.Tests
{
    /// <summary>Models shared by the tests, built through FESystem's public calls.</summary>
    internal static class Models
    {
        /// <summary>Two nodes 2 apart on x, one bar of E = 2e8 and Width 0.01, the first node held, the second held in y only, Fx = 10 on it.</summary>
        public static FESystem TrussBar(List<string> messages = null)
        {
            FESystem fe = new FESystem();
            if (messages != null) fe.SetMsgFunction(messages.Add);
            int n1 = fe.AddNode(0, 0, 0);
            int n2 = fe.AddNode(2, 0, 0);
            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 1.2e-5);
            int prof = fe.AddProfile("bar", 0.01, 1e-4, 0, 0);
            fe.AddElement1D("Truss2D", n1, n2, mat, prof);
            fe.AddBearing(n1, false, false, false, false, false, false);
            fe.AddBearing(n2, true, false, false, false, false, false);
            int lc = fe.AddLoadCase("lc");
            fe.AddLoad(lc, LoadType.NodeLoad, n2, n2, 10, 0, 0, 0, 0, 0);
            return fe;
        }

        /// <summary>
        /// A cantilever of the given 2D beam type along x, length 2, E = 2e8, Ix = 1e-4, held at
        /// x = 0, its free end held in x only, LineLoad Val2 = -5.
        /// </summary>
        public static FESystem Cantilever2D(string type)
        {
            FESystem fe = new FESystem();
            int n1 = fe.AddNode(0, 0, 0);
            int n2 = fe.AddNode(2, 0, 0);
            fe.AddElement1D(type, n1, n2, fe.AddMaterial("steel", 2e8, 0.3, 78.5, 0), fe.AddProfile("beam", 0.01, 1e-4, 0, 0));
            fe.AddBearing(n1, false, false, true, false, true, true);
            fe.AddBearing(n2, false, true, true, true, true, true);
            fe.AddLoad(fe.AddLoadCase("q"), LoadType.LineLoad, 1, 1, 0, -5, 0, 0, 0, 0);
            return fe;
        }

        /// <summary>
        /// A simply supported square plate of side 1, n x n elements of the given type (two
        /// triangles a square for 3Plane2D), E = 2e8, nu = 0.3, thickness 0.01, Tz held on the
        /// edge (all rotations too when clamped), SurfaceLoad Val3 = 1 on all elements.
        /// </summary>
        public static FESystem SquarePlate(string type, int n, bool clamped = false)
        {
            FESystem fe = new FESystem();
            for (int j = 0; j <= n; j++)
            {
                for (int i = 0; i <= n; i++)
                {
                    int node = fe.AddNode((double)i / n, (double)j / n, 0);
                    if (i == 0 || j == 0 || i == n || j == n) fe.AddBearing(node, true, true, false, !clamped, !clamped, true);
                }
            }

            int mat = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 1.2e-5);
            int prof = fe.AddProfile("plate", 0.01, 0, 0, 0);
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < n; i++)
                {
                    int a = j * (n + 1) + i + 1;
                    if (type == "3Plane2D")
                    {
                        fe.AddElement2D(type, a, a + 1, a + n + 2, -1, mat, prof);
                        fe.AddElement2D(type, a, a + n + 2, a + n + 1, -1, mat, prof);
                    }
                    else fe.AddElement2D(type, a, a + 1, a + n + 2, a + n + 1, mat, prof);
                }
            }

            int lc = fe.AddLoadCase("pressure");
            fe.AddLoad(lc, LoadType.SurfaceLoad, 1, fe.ElementList.Count, 0, 0, 1, 0, 0, 0);
            return fe;
        }

        /// <summary>The values of one node in the complete result vector of a load case, the first by default.</summary>
        public static double[] NodeResult(FESystem fe, int node, int loadcase = 0)
        {
            int first = fe.UsedNodes.IndexOf(node) * fe.DgofPerNode;
            double[] values = new double[fe.DgofPerNode];
            for (int d = 0; d < values.Length; d++) values[d] = fe.LoadcaseList[loadcase].ResultVect_Complete[first + d];
            return values;
        }
    }
}
