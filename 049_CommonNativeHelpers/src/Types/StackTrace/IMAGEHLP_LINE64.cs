using System.Runtime.InteropServices;
using static Common.Native.Helpers.DllImports.DbgHelp;

namespace Common.Native.Helpers.Types.StackTrace {

    /// <summary>
    /// Provides information about a specific line number.
    /// </summary>
    /// <remarks>
    /// This structure is passed to the <see cref="SymGetLineFromAddr64"/>; the <c>SymGetLineFromAddr64</c> function returns
    /// the values in this structure.
    ///
    /// The debug symbol handler only allows one object or structure for each thread. If you use an object or structure of
    /// the same type recursively before a previous call has finished execution, unpredictable results occur.
    /// </remarks>
    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
    public struct IMAGEHLP_LINE64 {
        /// <summary>
        /// This member must be set to sizeof( <see cref="IMAGEHLP_LINE64"/> ) before calling <see cref=" SymGetLineFromAddr64"/>.
        /// </summary>
        public int SizeOfStruct;

        /// <summary>
        /// Internal debug symbol handler use only.
        /// </summary>
        public unsafe void* Key;

        /// <summary>
        /// The line number represented by this structure.
        /// </summary>
        public int LineNumber;

        /// <summary>
        /// The name of the source file that contains the code.
        /// </summary>
        public unsafe char* FileName;

        /// <summary>
        /// The executable address associated with the line number.
        /// <para></para>
        /// More than one address could be associated with the same line number.
        /// </summary>
        public long Address;
    }
}
