// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an uncompressed mask.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IMiplMaskImage
    {
        List<byte> CompressMaskData();
    }
}
