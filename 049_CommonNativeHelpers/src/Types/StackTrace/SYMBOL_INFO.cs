namespace Common.Native.Helpers.Types.StackTrace {

    /// <summary>
    /// The SYMBOL_INFO structure provides symbol information that accompanies all calls to
    /// <see cref="DllImports.DbgHelp.SymFromName"/>,
    /// <see cref="DllImports.DbgHelp.SymFromNameW"/>, <see cref="DllImports.DbgHelp.SymFromAddr"/>,
    /// <see cref="DllImports.DbgHelp.SymGetSymFromName64"/>, <see cref="DllImports.DbgHelp.SymGetSymFromAddr64"/>,
    /// and <see cref="DllImports.DbgHelp.SymEnumSymbols"/>.
    /// </summary>
    public unsafe struct SYMBOL_INFO {

        /// <summary>
        /// Must be set to sizeof(<see cref="SYMBOL_INFO"/>) before calling <see cref="DllImports.DbgHelp.SymFromName"/>,
        /// <see cref="DllImports.DbgHelp.SymFromAddr"/>, or <see cref="DllImports.DbgHelp.SymEnumSymbols"/>.
        /// </summary>
        public int SizeOfStruct;

        /// <summary>
        /// Set to zero for all functions other than the <see cref="DllImports.DbgHelp.SymEnumSymbols"/> callback function.
        /// When the callback function is called by <see cref="DllImports.DbgHelp.SymEnumSymbols"/>,
        /// TypeIndex is the type index for this symbol. Used in the <see cref="DllImports.DbgHelp.SymEnumSymbols"/>
        /// callback function only.
        /// </summary>
        public uint TypeIndex;

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public fixed ulong Reserved[2];

        /// <summary>
        /// Set to zero for all functions other than the <see cref="DllImports.DbgHelp.SymEnumSymbols"/> callback function.
        /// When the callback function is called by <see cref="DllImports.DbgHelp.SymEnumSymbols"/>,
        /// Index is unique for all symbols of the module. This is the index that was returned with the call to <see cref="DllImports.DbgHelp.SymAddSymbol"/>.
        /// Used in the <see cref="DllImports.DbgHelp.SymEnumSymbols"/> callback function only.
        /// </summary>
        /// <remarks>
        /// Special values for this member are listed in the following table. For more information and a list of other values,
        /// see Generic Type Codes.
        /// </remarks>
        public uint Index;

        /// <summary>
        /// The size of the symbol in bytes. This member cannot be specified by <see cref="DllImports.DbgHelp.SymAddSymbol"/>.
        /// If the symbol handler knows the size because of the symbol type, the handler will supply the size, otherwise a zero is put
        /// in this member.
        /// </summary>
        public uint Size;

        /// <summary>
        /// The base address of the module containing the symbol.
        /// </summary>
        public long ModBase;

        /// <summary>
        /// A set of bit flags that provide information about the symbol.
        /// <para></para>
        /// Set to zero for all functions other than the <see cref="DllImports.DbgHelp.SymEnumSymbols"/> callback function.
        /// For the <see cref="DllImports.DbgHelp.SymEnumSymbols"/> callback function only, this member can be one or more
        /// of the following values.
        /// </summary>
        public uint Flags;

        /// <summary>
        /// The value of a constant.
        /// Symbols of type <see cref="DllImports.DbgHelp.SymbolTag.SymTagConstant"/> always set this member.
        /// </summary>
        public long Value;

        /// <summary>
        /// For symbols that are a location in memory, this member is the virtual address of the symbol.
        /// This is the actual address in the memory of the process being debugged.
        /// <para></para>
        /// For symbols that contain register information, this member is the virtual address of the symbol.
        /// The symbol handler simulates the address by using the information in the <see cref="StackTrace.STACKFRAME64"/> structure.
        /// This is the address where the data would have been written if the instruction were not optimized to be performed in a
        /// register. This is also the address that the symbol handler passes to the <see cref="SYMBOL_REGISTERED_CALLBACK64"/> callback function when it
        /// receives a <see cref="CBA.CBA_READ_MEMORY"/> request.
        /// <para></para>
        /// For symbols of type <see cref="DllImports.DbgHelp.SymbolTag.SymTagThunk"/>, this member is the virtual address of the import thunk.
        /// This is the actual address in the image of the process being debugged.
        /// <para></para>
        /// For symbols of type <see cref="DllImports.DbgHelp.SymbolTag.SymTagLabel"/>, this member is the virtual address of the label,
        /// even if the image is fixed. You cannot use the disp9 field as portable between version of the debug symbols
        /// because it will differ according to when the image is loaded.
        /// </summary>
        public long Address;

        /// <summary>
        /// Locations that contain register information will have this member set to the register identifier.
        /// </summary>
        public uint Register;

        /// <summary>
        /// Symbol's scope. This information is for compiland symbols.
        /// </summary>
        public uint Scope;

        /// <summary>
        /// Symbol's symtag value. This information is for compiland symbols.
        /// </summary>
        public uint Tag;

        /// <summary>
        /// Length of the symbol name.
        /// <para></para>
        /// This member is available only when you call the <see cref="DllImports.DbgHelp.SymFromName"/>, <see cref="DllImports.DbgHelp.SymFromAddr"/>,
        /// and similar functions. It is not provided in the <see cref="DllImports.DbgHelp.SymEnumerateSymbols64"/> function.
        /// </summary>
        public int NameLen;

        /// <summary>
        /// Maximum length of the name to copy.
        /// </summary>
        public int MaxNameLen;

        /// <summary>
        /// A variable length character buffer of <see cref="MaxNameLen"/> in size that contains the name of the symbol.
        /// </summary>
        public fixed char Name[1];
    }
}
