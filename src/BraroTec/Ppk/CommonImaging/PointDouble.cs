namespace BraroTec.Ppk.CommonImaging
{
    /// <summary>
    /// A point with double coordinates; a default one is (0, 0).
    /// </summary>
    public class PointDouble
    {
        public double X;
        public double Y;
    }
}
