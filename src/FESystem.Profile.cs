/*
 * Holds cross-section data: an id, a description, Width and the values Ix, Iy and Iz, plus a J
 * that Init works out from Width. Construct the profile, set Width, then call Init before reading
 * J.
 */
using System;
using Math = System.Math;
using MathNet.Numerics.LinearAlgebra.Double;

namespace SharpFELib
{
    public partial class FESystem
    {
        public partial class Profile : BaseSystemData
        {
            protected int profId = -1;
            protected String desc = "";
            protected double width = 0;       
            protected double ix = 0;
            protected double iy = 0;
            protected double iz = 0;
            /// <summary>
            /// _J stays 0 until Init runs; the copy constructor does not copy it, so a copied
            /// profile reads J as 0 until its own Init.
            /// </summary>
            protected double _J = 0;

            public Profile(FESystem feSystem) : base(feSystem)
            {
            }

            public Profile(FESystem feSystem, Profile orig) : base(feSystem)
            {
                profId = orig.profId;
                desc = orig.desc;
                width = orig.width;
                ix = orig.ix;
                iy = orig.iy;
                iz = orig.iz;
            }

            public int ProfileId
            {
                get { return profId; }
                set { profId = value; }
            }

            public String Description
            {
                get { return desc; }
                set { desc = value; }
            }

            public double Width
            {
                get { return width; }
                set { width = value; }
            }

            public double Ix
            {
                get { return ix; }
                set { ix = value; }
            }

            public double Iy
            {
                get { return iy; }
                set { iy = value; }
            }

            public double Iz
            {
                get { return iz; }
                set { iz = value; }
            }

            public double J
            {
                get { return _J; }
            }

            public void Init()
            {
                try
                {
                    // Raising the square root to the fourth power gives Width squared, so J =
                    // Width^2/6: Width 0.2 gives 0.04/6≈0.00667. A negative Width yields NaN from
                    // Math.Sqrt without throwing, so the catch is not reached.
                    double sqrtSI = Math.Sqrt(Width);
                    _J = Math.Pow(sqrtSI, 4.0) / 6.0;
                }
                catch (Exception lvEx)
                {
                }
            }
        }
    }
}
