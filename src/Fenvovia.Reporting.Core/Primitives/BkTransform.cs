/*
 * Empty abstract base for the rotate and scale transforms.
 */
namespace Fenvovia.Reporting.Primitives
{
    public abstract class BkTransform
    {
        protected BkTransform()
        {
        }
    }
}
