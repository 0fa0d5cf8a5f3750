using System.Runtime.InteropServices;
using static Common.Native.Helpers.DllImports.DbgHelp;

namespace Common.Native.Helpers.Types.StackTrace {
    /// <summary>
    /// The STACKFRAME64 structure describes a stack frame.
    /// </summary>
    public unsafe struct STACKFRAME64 {

        /// <summary>
        /// <see cref="ADDRESS64"/> structure that describes the program counter address for the stack frame.
        /// </summary>
        public ADDRESS64 AddrPC;

        /// <summary>
        /// <see cref="ADDRESS64"/> structure that describes the return address for the stack frame.
        /// </summary>
        public ADDRESS64 AddrReturn;

        /// <summary>
        /// <see cref="ADDRESS64"/> structure that describes the frame pointer address for the stack frame.
        /// </summary>
        public ADDRESS64 AddrFrame;

        /// <summary>
        /// <see cref="ADDRESS64"/> structure that describes the stack pointer address for the stack frame.
        /// </summary>
        public ADDRESS64 AddrStack;

        /// <summary>
        /// <see cref="ADDRESS64"/> structure that describes the backing store pointer for the stack frame.
        /// Not all platforms support this structure.
        /// </summary>
        public ADDRESS64 AddrBStore;

        /// <summary>
        /// A <see cref="nint"/> that points to the private function table.
        /// This member is used only when the authors of the called routines do not use the <see cref="SYMBOL_INFO"/>
        /// structure to access their symbol information. In this case, the authors do not have to use the symbol handler API to
        /// store their symbol tables in memory. Instead, they provide <see cref="System.IntPtr"/>
        /// values in the <see cref="StackFrame64.FuncTableEntry"/> fields of the debug help information structures.
        /// </summary>
        public nint FuncTableEntry;

        /// <summary>
        /// The input parameter for the called function. Unused parameters are set to zero.
        /// Use this array only if the <see cref="StackFrame64"/>
        /// structure does not contain the correct number of bytes.
        /// </summary>
        public fixed ulong Params[4];

        /// <summary>
        /// Set to true if this is a "far" call. On x86-based architectures, use this value to determine the source used for
        /// the stack trace. At each level of the stackwalk, the presence of a far call can indicate a change in the search
        /// strategy.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool Far;

        /// <summary>
        /// Set to true if this is a "virtual" frame. Virtual frames are used to simulate calls from kernel mode to user mode
        /// for a user-mode callback function.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool Virtual;

        /// <summary>
        /// A reserved area of memory.
        /// </summary>
        public fixed ulong Reserved[3];

        /// <summary>
        /// Used internally by the <see cref="StackWalk64"/> function.
        /// </summary>
        public KDHELP KdHelp;
    }
}
