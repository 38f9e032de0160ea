using System;
using System.Runtime.InteropServices;

// The native half of this mixed-mode SMO wrapper is not in the repository. The functions the
// managed half forwards to are declared here as the native entry points they are, under the names
// the code calls; nothing here implements or renames them.
internal partial class Module1
{
    private const string NativeHalf = "SMOWrapNative";

    [DllImport(NativeHalf)] internal static extern unsafe int adm(SMOWrap* smowrap, char* server, char* login, char* password, int timeout, char* file_description, [MarshalAs(UnmanagedType.U1)] bool applicationintentreadonly);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool adn(SMOWrap* smowrap);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool ado(SMOWrap* smowrap, int* maj, int* min, int* build);
    [DllImport(NativeHalf)] internal static extern unsafe int ady(SMOWrap* smowrap, [MarshalAs(UnmanagedType.U1)] bool include_system_databases, dbinfo*** infos, char* dbName, char* availability_group, [MarshalAs(UnmanagedType.U1)] bool show_db_in_availability_group, [MarshalAs(UnmanagedType.U1)] bool is_sql_server_2012);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool adz(SMOWrap* smowrap, char* dbName, double* dbSize, double* logSize, [MarshalAs(UnmanagedType.U1)] bool reserved_space_only);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aec(SMOWrap* smowrap, char* cmd, long* lfbt, long* libt, long* ldbt);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aed(SMOWrap* smowrap, char* cmd, long* lrt);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aee(SMOWrap* smowrap, char* db, dbfile*** logfiles);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aef(SMOWrap* smowrap, char* db, filegroup*** filegroups);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aep(SMOWrap* smowrap, char* cmd, char* backup_lsn);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aeq(SMOWrap* smowrap, char* cmd, char* differential_base_lsn);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool aek(SMOWrap* smowrap, char* cmd, char* status, char* recovery_model);
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool ael(SMOWrap* smowrap, char* cmd, char* state);
    [DllImport(NativeHalf)] internal static extern unsafe void aei(SMOWrap* smowrap, [MarshalAs(UnmanagedType.IUnknown)] Exception ex);
}

// Native structures of the wrapper, used here only through pointers; their layout belongs to the
// native half.
internal struct SMOWrap { }
internal struct dbinfo { }
internal struct dbfile { }
internal struct filegroup { }
