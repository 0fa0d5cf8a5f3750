using System;
using System.Runtime.InteropServices;
using static Common.Native.Helpers.DllImports.DbgHelp;

namespace Common.Native.Helpers.Types.StackTrace {

    /// <summary>
    /// Provides module information.
    /// </summary>
    /// <remarks>
    /// This structure is passed to the
    /// <see cref="SymGetModuleInfoW64"/> function; the <c>SymGetModuleInfo64</c> function returns
    /// the values in this structure.
    ///
    /// This structure is provided for compatibility with
    /// older versions of this header file. It is only used with the
    /// <see cref="SymGetModuleInfoW64"/> and <see cref="SymGetModuleInfoW64"/> functions.
    /// </remarks>
    public unsafe struct IMAGEHLP_MODULEW64 {

        /// <summary>
        /// This member must be set to sizeof(<see cref="IMAGEHLP_MODULEW64"/>) before calling
        /// <see cref="SymGetModuleInfoW64"/> or <see cref="SymGetModuleInfoW64"/>.
        /// </summary>
        public int SizeOfStruct;

        /// <summary>
        /// When using the <see cref="SymLoadModuleEx"/>,
        /// <see cref="SymLoadModule64"/>, and <see cref="SymUnloadModule64"/>,
        /// this member is set to the load address of the module.
        /// </summary>
        public long BaseOfImage;

        /// <summary>
        /// When using the <see cref="SymLoadModuleEx"/>,
        /// <see cref="SymLoadModule64"/>, and <see cref="SymUnloadModule64"/>,
        /// this member is set to the image size of the module.
        /// </summary>
        public int ImageSize;

        /// <summary>
        /// Set to the image time stamp of the module.
        /// </summary>
        public int TimeDateStamp;

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public int CheckSum;

        /// <summary>
        /// Set to the number of symbols present in the module.
        /// </summary>
        public int NumSyms;

        /// <summary>
        /// Set to the symbol type of the module.
        /// </summary>
        public int SymType;

        /// <summary>
        /// Set to the module name.
        /// </summary>
        public fixed char ModuleName[32];

        /// <summary>
        /// Set to the image name.
        /// </summary>
        public fixed char ImageName[256];

        /// <summary>
        /// Set to the loaded image name.
        /// </summary>
        public fixed char LoadedImageName[256];

        /// <summary>
        /// Set to the full path to the module's symbol file.
        /// </summary>
        public fixed char LoadedPdbName[256];

        /// <summary>
        /// Set to the CodeView signature.
        /// </summary>
        public int CVSig;

        /// <summary>
        /// Set to the CodeView record.
        /// </summary>
        public fixed char CVData[780];

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public int PdbSig;

        /// <summary>
        /// Set to the CodeView PDB 7.0 signature.
        /// </summary>
        public Guid PdbSig70;

        /// <summary>
        /// Set to the age of the PDB file.
        /// </summary>
        public int PdbAge;

        /// <summary>
        /// Set to TRUE if the PDB file is unmatched; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool PdbUnmatched;

        /// <summary>
        /// Set to TRUE if the DBG file is unmatched; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool DbgUnmatched;

        /// <summary>
        /// Set to TRUE if line information is available; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool LineNumbers;

        /// <summary>
        /// Set to TRUE if global symbol information is available; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool GlobalSymbols;

        /// <summary>
        /// Set to TRUE if type information is available; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool TypeInfo;

        /// <summary>
        /// Set to TRUE if source indexing is available; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool SourceIndexed;
        
        /// <summary>
        /// Set to TRUE if public symbols are available; otherwise, set to FALSE.
        /// </summary>
        [MarshalAs( UnmanagedType.Bool )]
        public bool Publics;

        /// <summary>
        /// Image architecture type,
        /// <see cref="ImageFileMachine.AMD64"/>,
        /// <see cref="ImageFileMachine.ARM"/>,
        /// <see cref="ImageFileMachine.IA64"/>,
        /// or <see cref="ImageFileMachine.Unknown"/>
        /// </summary>
        public int MachineType;

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public int Reserved;
    };
}
