/*
 * Holds isotropic linear-elastic constants and builds the elasticity matrices from them. Init
 * derives the shear modulus and the 6x6 3D, 3x3 plane strain, 3x3 plane stress and 2x2 shear
 * matrices from ElasticModulus and PoissonNumber. It caches them in fields exposed by the
 * read-only properties, so it must run after those two values are set and again whenever they
 * change. Get_Bending_2d and Get_Shear_2d build fresh matrices on every call from a Profile's
 * Width and do not depend on Init.
 */
using System;
using Math = System.Math;
using MathNet.Numerics.LinearAlgebra.Double;

namespace SharpFELib
{
    public partial class FESystem
    {
        public partial class Material : BaseSystemData
        {
            public String Description
            {
                get { return desc; }
                set { desc = value; }
            }

            public double ElasticModulus
            {
                get { return emod; }
                set { emod = value; }
            }

            public double PoissonNumber
            {
                get { return poissonNumber; }
                set { poissonNumber = value; }
            }

            public double WeightDensity
            {
                get { return weightDens; }
                set { weightDens = value; }
            }

            public double AlphaT
            {
                get { return alphaT; }
                set { alphaT = value; }
            }

            /// <summary>
            /// Returns the value cached by Init; it is not recomputed when ElasticModulus or
            /// PoissonNumber change.
            /// </summary>
            public double G
            {
                get { return _G; }
            }
            public MathNet.Numerics.LinearAlgebra.Matrix<double> Cl_3d
            {
                get { return _Cl_3d; }
            }
            public MathNet.Numerics.LinearAlgebra.Matrix<double> C_plane_strain_2d
            {
                get { return _C_plane_strain_2d; }
            }
            public MathNet.Numerics.LinearAlgebra.Matrix<double> C_plane_stress_2d
            {
                get { return _C_plane_stress_2d; }
            }
            public MathNet.Numerics.LinearAlgebra.Matrix<double> C_plane_shear_2d
            {
                get { return _C_plane_shear_2d; }
            }

            /// <summary>
            /// An exception ends the method silently, keeping whatever was assigned before it.
            /// Double division by zero does not throw: nu=0.5 makes 1-2nu zero and fills c11 and
            /// c12 with infinities without reaching the catch.
            /// </summary>
            public void Init()
            {
                try
                {
                    // _G is the shear modulus E / (2(1+nu)); with E=210000 and nu=0.3 it is about
                    // 80769. The plate shear correction factor is applied in Get_Shear_2d.
                    _G = ElasticModulus / (2.0 * (1.0 + PoissonNumber));

                    //3d
                    c11 = (ElasticModulus * (1.0 - PoissonNumber)) / ((1.0 - 2.0 * PoissonNumber) * (1.0 + PoissonNumber));
                    // With E=210000 and nu=0.3 the shared denominator is 0.4*1.3=0.52, giving
                    // c11≈282692 and c12≈121154; c11-c12 equals 2G, as isotropy requires.
                    c12 = (ElasticModulus * PoissonNumber) / ((1.0 - 2.0 * PoissonNumber) * (1.0 + PoissonNumber));

                    _Cl_3d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(6, 6, 0.0);
                    _Cl_3d[0, 0] = c11; _Cl_3d[0, 1] = c12; _Cl_3d[0, 2] = c12;
                    _Cl_3d[1, 0] = c12; _Cl_3d[1, 1] = c11; _Cl_3d[1, 2] = c12;
                    _Cl_3d[2, 0] = c12; _Cl_3d[2, 1] = c12; _Cl_3d[2, 2] = c11;

                    // The shear rows 3 to 5 carry G rather than 2G, so they pair with engineering
                    // shear strains.
                    _Cl_3d[3, 3] = _G;
                    _Cl_3d[4, 4] = _G;
                    _Cl_3d[5, 5] = _G;

                    //2d
                    //for plane strain
                    _C_plane_strain_2d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(3, 3, 0.0);
                    // Plane strain reuses the 3D c11 and c12 for the in-plane rows because the
                    // out-of-plane strain is zero.
                    _C_plane_strain_2d[0, 0] = c11; _C_plane_strain_2d[0, 1] = c12;
                    _C_plane_strain_2d[1, 0] = c12; _C_plane_strain_2d[1, 1] = c11;

                    _C_plane_strain_2d[2, 2] = _G;


                    //for plane stress
                    double lvkor = ElasticModulus / (1.0 - Math.Pow(PoissonNumber, 2.0));
                    // The plane stress matrix is scaled by E/(1-nu^2); nu=1 makes the factor
                    // infinite.
                    _C_plane_stress_2d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(3, 3, 0.0);

                    _C_plane_stress_2d[0, 0] = 1.0; _C_plane_stress_2d[0, 1] = PoissonNumber;
                    _C_plane_stress_2d[1, 0] = PoissonNumber; _C_plane_stress_2d[1, 1] = 1.0;

                    // With E=210000 and nu=0.3 the scale is 210000/0.91≈230769, so the diagonal
                    // becomes 230769, the off-diagonal 69231 and [2,2] 0.35*230769≈80769, which
                    // equals G.
                    _C_plane_stress_2d[2, 2] = (1.0 - PoissonNumber) / 2.0;

                    //manual matrix mult
                    _C_plane_stress_2d *= lvkor;

                    
                    //shear
                    _C_plane_shear_2d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(2, 2, 0.0);
                    // Unlike Get_Shear_2d, these entries are not multiplied by Width or a
                    // correction factor.
                    _C_plane_shear_2d[0,0] = _G;
                    _C_plane_shear_2d[1,1] = _G;



                }
                catch (Exception lvEx)
                {
                }
            }

            /// <summary>
            /// Scales the plane-stress pattern by E*Width^3/(12(1-nu^2)); E=210000, nu=0.3 and
            /// Width=0.2 give 1680/10.92≈153.8 on the diagonal. A null Profile or any other
            /// exception returns a 3x3 zero matrix instead of throwing.
            /// </summary>
            public MathNet.Numerics.LinearAlgebra.Matrix<double> Get_Bending_2d(Profile p)
            {
                try
                {
                    MathNet.Numerics.LinearAlgebra.Matrix<double> C_plane_bending_2d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(3, 3, 0.0);
                    double lvkox = ElasticModulus * Math.Pow(p.Width, 3.0) / (12.0 * (1.0 - Math.Pow(PoissonNumber, 2.0)));
                    C_plane_bending_2d[0, 0] = 1.0; C_plane_bending_2d[0, 1] = PoissonNumber;
                    C_plane_bending_2d[1, 0] = PoissonNumber; C_plane_bending_2d[1, 1] = 1.0;

                    C_plane_bending_2d[2, 2] = (1.0 - PoissonNumber) / 2.0;

                    //manual matrix mult
                    C_plane_bending_2d *= lvkox;

                    return C_plane_bending_2d;
                }
                catch (Exception lvEx)
                {
                    return MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(3, 3, 0.0);
                }
            }

                /// <summary>
                /// Works out G*Width*shearCorFact straight from ElasticModulus; E=210000, nu=0.3,
                /// Width=0.2 and the default 5/6 give about 80769*0.2*0.833≈13462 on both diagonal
                /// entries. On exception it returns a 2x2 zero matrix.
                /// </summary>
                public MathNet.Numerics.LinearAlgebra.Matrix<double> Get_Shear_2d(Profile p, double shearCorFact = 5.0/6.0)
            {
                try
                {
                    MathNet.Numerics.LinearAlgebra.Matrix<double> C_plane_bending_2d = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(2,2,0.0);
                    double lvkox = ElasticModulus * p.Width * shearCorFact / (2.0* (1.0 + PoissonNumber));
                    C_plane_bending_2d[0, 0] = 1.0; 
                    C_plane_bending_2d[1, 1] = 1.0;
                    //manual matrix mult
                    C_plane_bending_2d *= lvkox;
                    return C_plane_bending_2d;
                }
                catch (Exception lvEx)
                {
                    return MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.Create(2, 2, 0.0);
                }
            }
        }
    }
}
