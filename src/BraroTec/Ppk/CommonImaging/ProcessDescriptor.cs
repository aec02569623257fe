namespace BraroTec.Ppk.CommonImaging
{
    /// <summary>
    /// Describes an image buffer: its pixel type and its size in pixels.
    /// </summary>
    public class ProcessDescriptor
    {
        public VariableType type;
        public int width;
        public int height;
    }
}
