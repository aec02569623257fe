/*
 * Builds a ProcessDescriptor from just a pixel type and size.
 */
using BraroTec.Ppk.CommonImaging;

static class Descriptor
{
    public static ProcessDescriptor Of(VariableType type, int width, int height) => new ProcessDescriptor { type = type, width = width, height = height };
}
