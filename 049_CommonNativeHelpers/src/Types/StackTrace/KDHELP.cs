namespace Common.Native.Helpers.Types.StackTrace {

    /// <summary>
    /// The KDHELP64 structure supplies helper data for a given platform. This structure
    /// is used within the <see cref="StackFrame64"/> structure.
    /// </summary>
    public unsafe struct KDHELP {

        /// <summary>
        /// The thread.
        /// </summary>
        public int Thread;

        /// <summary>
        /// The the callback stack.
        /// </summary>
        public int ThCallbackStack;

        /// <summary>
        /// The next callback.
        /// </summary>
        public int NextCallback;

        /// <summary>
        /// The frame pointer.
        /// </summary>
        public int FramePointer;

        /// <summary>
        /// The "Ki call user mode" routine.
        /// </summary>
        public int KiCallUserMode;

        /// <summary>
        /// The "Ke user callback dispatcher" routine.
        /// </summary>
        public int KeUserCallbackDispatcher;

        /// <summary>
        /// The "system range start".
        /// </summary>
        public int SystemRangeStart;

        /// <summary>
        /// The "TH callback B store".
        /// </summary>
        public int ThCallbackBStore;

        /// <summary>
        /// The "Ki user exception dispatcher" routine.
        /// </summary>
        public int KiUserExceptionDispatcher;

        /// <summary>
        /// The stack base.
        /// </summary>
        public int StackBase;

        /// <summary>
        /// The stack limit.
        /// </summary>
        public int StackLimit;

        /// <summary>
        /// A reserved area of memory.
        /// </summary>
        public fixed int Reserved[17];
    }
}
