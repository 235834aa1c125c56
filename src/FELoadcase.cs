namespace SharpFELib
{
    public enum SystemStatus
    {
        Ok,
        Warning,
        CanView,
        HasError,
        NeedCheck
    }


    public enum LoadType
    {
        SelfWeight,

        NodeLoad,          //id, vec 6-dim

        VolumeLoad,        //id, vec 3-dim

        SurfaceLoad,       //id, vec 3-dim

        /// <summary>
        /// Two components in 2D and three in 3D, in force per metre.
        /// </summary>
        LineLoad           //id, vec 2or3-dim - N/m     
    }
}
