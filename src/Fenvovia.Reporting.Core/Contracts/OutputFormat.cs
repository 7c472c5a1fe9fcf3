/*
 * Choices for IDrawingContext.OutputFileFormat when a page is saved as an image.
 */
namespace Fenvovia.Reporting.Contracts
{
    public enum OutputFormat
    {
        Png,
        Tiff
    }
}
