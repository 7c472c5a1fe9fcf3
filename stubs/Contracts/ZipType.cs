// Stand-in for the outside library type Contracts.ZipType (global namespace Contracts, not served by any registry):
// how QRLib packs the text it puts into QR codes.
namespace Contracts
{
    public enum ZipType
    {
        None,
        Gzip
    }
}
