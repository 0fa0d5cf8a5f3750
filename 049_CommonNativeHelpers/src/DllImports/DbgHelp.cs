using System.Runtime.InteropServices;

namespace Common.Native.Helpers.DllImports
{
    /// <summary>
    /// Types of the debug help library (dbghelp.dll) used by the stack-walk structures.
    /// </summary>
    public static class DbgHelp
    {
        /// <summary>
        /// The ADDRESS64 structure represents an address; used in <see cref="Types.StackTrace.STACKFRAME64"/>.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ADDRESS64
        {
            public long Offset;

            public ushort Segment;

            /// <summary>
            /// ADDRESS_MODE: 0 AddrMode1616, 1 AddrMode1632, 2 AddrModeReal, 3 AddrModeFlat.
            /// </summary>
            public int Mode;
        }
    }
}
