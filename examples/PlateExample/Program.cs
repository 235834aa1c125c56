/*
 * Meshes a unit square into 4 x 4 four-node plate elements on a 5 x 5 grid of nodes and holds the
 * edge nodes in z. It puts a pressure of 1 on every element, runs a linear static analysis and
 * prints the largest deflection with the sums of loads and support forces. It then writes a VTK
 * file and a text file into the folder given as the first argument, or else the current directory,
 * and returns 1 if the analysis or either write fails.
 */
using System;
using System.IO;
using SharpFELib;

// A simply supported square steel plate of side 1 and thickness 0.01 under a pressure of 1,
// meshed with 4 x 4 Kirchhoff plate elements.
string folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
const int n = 4;

FESystem fe = new FESystem();
fe.SetMsgFunction(Console.WriteLine);

for (int j = 0; j <= n; j++)
{
    for (int i = 0; i <= n; i++)
    {
        int node = fe.AddNode((double)i / n, (double)j / n, 0);
        // A bearing flag false holds that direction: the edge nodes are held in z.
        if (i == 0 || j == 0 || i == n || j == n) fe.AddBearing(node, true, true, false, true, true, true);
    }
}

int steel = fe.AddMaterial("steel", 2e8, 0.3, 78.5, 1.2e-5);
int plate = fe.AddProfile("plate t=0.01", 0.01, 0, 0, 0);
for (int j = 0; j < n; j++)
{
    for (int i = 0; i < n; i++)
    {
        // Nodes are numbered row by row from 1, with n + 1 to a row. For n = 4, i = 2, j = 1 the
        // corner is 8, and the element runs 8, 9, 14, 13, counterclockwise.
        int corner = j * (n + 1) + i + 1;
        fe.AddElement2D("4KirchhoffPlate2D", corner, corner + 1, corner + n + 2, corner + n + 1, steel, plate);
    }
}

int pressure = fe.AddLoadCase("pressure");
fe.AddLoad(pressure, LoadType.SurfaceLoad, 1, fe.ElementList.Count, 0, 0, 1, 0, 0, 0);

if (!fe.CalcLinearStatic())
{
    Console.WriteLine("The analysis failed.");
    return 1;
}

FESystem.LoadCase lc = fe.LoadcaseList[0];
double tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0;
Console.WriteLine();
Console.WriteLine($"Largest deflection: {lc.MaxTz:G6}");
fe.GetLoadsSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
Console.WriteLine($"Loads sum:  Tz {tz:G6}  Rx {rx:G6}  Ry {ry:G6}");
fe.GetForcesSum(lc, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
Console.WriteLine($"Forces sum: Tz {tz:G6}  Rx {rx:G6}  Ry {ry:G6}");

string vtk = Path.Combine(folder, "plate.vtk");
string txt = Path.Combine(folder, "plate.txt");
// The || stops at the first failure, so the text file is not written when the VTK file cannot be.
if (!fe.SaveVtk(vtk) || !fe.SaveInfoCad(txt))
{
    Console.WriteLine($"Could not write to {folder}.");
    return 1;
}

Console.WriteLine($"Wrote {vtk} and {txt}.");
return 0;
