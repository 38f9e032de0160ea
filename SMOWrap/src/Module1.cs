/*
 * Exposes SQL Server management operations to native callers. A set of thin wrappers takes an
 * SMOWrap pointer and raw char pointers and forwards them unchanged to helper methods. Managed
 * routines start or stop a Windows SQL Server service through SMO WMI, build service name entries
 * for an instance, and prepare availability group objects. Service routines report failure by
 * returning false and putting the exception text in a ref error string instead of throwing. The
 * Service object that SMO_GetSQLServiceInstance returns is the type that the start and stop
 * routines take.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.SqlServer.Management.Smo;

internal partial class Module1
{
    /// <summary>
    /// Win32 Sleep blocks the calling thread for the given number of milliseconds and paces the
    /// service polling loops below. SuppressUnmanagedCodeSecurity skips the security stack walk on
    /// each call.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Copies the string into unmanaged memory as null-terminated ANSI bytes and returns a pointer
    /// to it. The caller owns that block and must release it with Marshal.FreeHGlobal. A null
    /// string gives a null pointer.
    /// </summary>
    internal unsafe static sbyte* To_ConstChar(string FString)
    {
        IntPtr intPtr = Marshal.StringToHGlobalAnsi(FString);
        return (sbyte*)intPtr.ToPointer();
    }

    /// <summary>
    /// The native-facing wrappers from here on pass every argument, including output pointers,
    /// unchanged to a helper and return its result. U1 marshals each bool as a single byte for the
    /// native side.
    /// </summary>
    internal unsafe static int SMO_Connect(SMOWrap* smowrap, char* server, char* login, char* password, int timeout, char* file_description, [MarshalAs(UnmanagedType.U1)] bool applicationintentreadonly)
    {
        return adm(smowrap, server, login, password, timeout, file_description, applicationintentreadonly);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_Disconnect(SMOWrap* smowrap)
    {
        return adn(smowrap);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetVersion(SMOWrap* smowrap, int* maj, int* min, int* build)
    {
        return ado(smowrap, maj, min, build);
    }

    internal unsafe static int SMO_GetDatabasesInfo(SMOWrap* smowrap, [MarshalAs(UnmanagedType.U1)] bool include_system_databases, dbinfo*** infos, char* dbName, char* availability_group, [MarshalAs(UnmanagedType.U1)] bool show_db_in_availability_group, [MarshalAs(UnmanagedType.U1)] bool is_sql_server_2012)
    {
        return ady(smowrap, include_system_databases, infos, dbName, availability_group, show_db_in_availability_group, is_sql_server_2012);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetDatabaseSize(SMOWrap* smowrap, char* dbName, double* dbSize, double* logSize, [MarshalAs(UnmanagedType.U1)] bool reserved_space_only)
    {
        return adz(smowrap, dbName, dbSize, logSize, reserved_space_only);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetLastBackupTimes(SMOWrap* smowrap, char* cmd, long* lfbt, long* libt, long* ldbt)
    {
        return aec(smowrap, cmd, lfbt, libt, ldbt);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetLastRestoreTime(SMOWrap* smowrap, char* cmd, long* lrt)
    {
        return aed(smowrap, cmd, lrt);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetDatabaseLogNames(SMOWrap* smowrap, char* db, dbfile*** logfiles)
    {
        return aee(smowrap, db, logfiles);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetDatabaseDataNames(SMOWrap* smowrap, char* db, filegroup*** filegroups)
    {
        return aef(smowrap, db, filegroups);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetLastBackupLSN(SMOWrap* smowrap, char* cmd, char* backup_lsn)
    {
        return aep(smowrap, cmd, backup_lsn);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetLastDifferentialBaseLSN(SMOWrap* smowrap, char* cmd, char* differential_base_lsn)
    {
        return aeq(smowrap, cmd, differential_base_lsn);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SMO_StartSQLService(Microsoft.SqlServer.Management.Smo.Wmi.Service srv, ref string error)
    {
        try
        {
            // StartNew already starts timing, and the elapsed time limits the wait to 180 seconds.
            Stopwatch stopwatch = Stopwatch.StartNew();
            stopwatch.Start();
            srv.Start();
            bool flag = false;
            // Polls every 500 ms until the service reports Running or more than 180 seconds have
            // passed, which is at most about 360 rounds. Refresh reloads ServiceState so each
            // check sees the current value. Reaching the time limit ends the loop without an
            // exception, so the method still returns true.
            do
            {
                Sleep(500u);
                double totalSeconds = stopwatch.Elapsed.TotalSeconds;
                flag = totalSeconds > 180.0;
                srv.Refresh();
            }
            while (srv.ServiceState != Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running && !flag);
            stopwatch.Stop();
        }
        catch (Exception ex)
        {
            // Any failure from Start or from the polling comes back as the full exception text in
            // error, with the method returning false.
            error = ex.ToString();
            return false;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SMO_StopSQLService(Microsoft.SqlServer.Management.Smo.Wmi.Service srv, ref string error)
    {
        try
        {
            // Only a service that accepts Stop is stopped. It is polled with the same 500 ms and
            // 180 s loop, waiting for Stopped.
            if (srv.AcceptsStop)
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                srv.Stop();
                bool flag = false;
                do
                {
                    Sleep(500u);
                    srv.Refresh();
                    double totalSeconds = stopwatch.Elapsed.TotalSeconds;
                    flag = totalSeconds > 180.0;
                }
                while (srv.ServiceState != Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Stopped && !flag);
                stopwatch.Stop();
            }
            else if (srv.ServiceState != Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Stopped)
            {
                throw new Exception("Service " + srv.DisplayName + " does not accept Stop command.");
            }
        }
        catch (Exception ex)
        {
            error = ex.ToString();
            return false;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SMO_GetSQLServicesNames(string instance, ref List<string> services_names, ref ValueType is_local, ref string error)
    {
        try
        {
            // is_local is a boxed bool. It ends up true only for "(local)".
            is_local = true;
            // For a name such as "SRV\SQL2", only the segment after the first backslash is kept,
            // giving "$SQL2". In "A\B\C" only "B" survives.
            if (instance.Contains("\\"))
            {
                char[] separator = new char[1] { '\\' };
                string[] array = instance.Split(separator);
                instance = "$" + array[1];
                is_local = false;
            }
            else
            {
                // Without a backslash, only the exact text "(local)" is accepted, and it maps to
                // "$", meaning the default instance. Any other name, for example "MYHOST", fails
                // with an error.
                if (!(instance == "(local)"))
                {
                    throw new Exception("Incorrect instance name: " + instance + ".");
                }
                instance = "$";
            }
            // Each entry has three '|'-separated fields, and the last field is a Windows service
            // name. Entries are appended to the caller's list, which is not cleared first.
            string text = "msdb|agent|";
            string text2 = "master|sqlsrvinst|";
            string text3 = "master|reporting|";
            // The default instance yields five entries, including a master|reporting one, while a
            // named instance yields four. For "$SQL2" the four are "msdb|agent|SQLAgent$SQL2",
            // "master|sqlsrvinst|MSSQL$SQL2", "reportserver$SQL2|reporting|ReportServer$SQL2" and
            // "reportserver$SQL2tempdb|reporting|ReportServer$SQL2".
            if (instance == "$")
            {
                services_names.Add(text + "SQLSERVERAGENT");
                services_names.Add(text2 + "MSSQLSERVER");
                services_names.Add(text3 + "ReportServer");
                services_names.Add("reportserver|reporting|" + "ReportServer");
                services_names.Add("reportservertempdb|reporting|" + "ReportServer");
            }
            else
            {
                services_names.Add(text + "SQLAgent" + instance);
                services_names.Add(text2 + "MSSQL" + instance);
                services_names.Add("reportserver" + instance + "|reporting|" + "ReportServer" + instance);
                services_names.Add("reportserver" + instance + "tempdb|reporting|" + "ReportServer" + instance);
            }
        }
        catch (Exception ex)
        {
            error = ex.ToString();
            return false;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SMO_GetSQLServiceInstance(ref string serviceName, ref Microsoft.SqlServer.Management.Smo.Wmi.Service srv, ref string error)
    {
        try
        {
            string text = serviceName;
            // ManagedComputer with no argument targets the local machine through WMI. An unknown
            // name gives null here, so srv is set to null before the error is raised.
            Microsoft.SqlServer.Management.Smo.Wmi.Service service = new Microsoft.SqlServer.Management.Smo.Wmi.ManagedComputer().Services[text];
            srv = service;
            if (service == null)
            {
                throw new Exception("Service '" + text + "'" + " does not exist.");
            }
        }
        catch (Exception ex)
        {
            error = ex.ToString();
            return false;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetDatabaseStatusRecoveryModel(SMOWrap* smowrap, char* cmd, char* status, char* recovery_model)
    {
        return aek(smowrap, cmd, status, recovery_model);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SMO_GetDatabaseState(SMOWrap* smowrap, char* cmd, char* state)
    {
        return ael(smowrap, cmd, state);
    }

    /// <summary>
    /// Calls Initialize, and while it returns false, calls Refresh and retries. If Initialize keeps
    /// failing, num runs from 0 to 3, giving four Refresh calls and five Initialize calls; the last
    /// Initialize call only ends the loop. The method returns true either way.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WaitForAvailabilityGroupInitialized(SMOWrap* s, AvailabilityGroup avgroup)
    {
        int num = 0;
        while (!((SqlSmoObject)avgroup).Initialize() && num <= 3)
        {
            ((SqlSmoObject)avgroup).Refresh();
            num++;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool GetAutomatedBackupPreference(SMOWrap* s, AvailabilityGroup avgroup, ref string str_automated_backup_preference)
    {
        try
        {
            // Format "F" turns the enum value into its member name, or into comma-joined names for
            // a combined value.
            str_automated_backup_preference = ((Enum)(AvailabilityGroupAutomatedBackupPreference)avgroup.AutomatedBackupPreference).ToString("F");
        }
        catch (Exception ex)
        {
            // Failures are passed to aei along with the SMOWrap pointer, and the method returns
            // false instead of throwing.
            aei(s, ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the same bounded Initialize and Refresh loop as WaitForAvailabilityGroupInitialized and
    /// returns true whatever the outcome.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EnsureAvailabilityGroupInitialized(SMOWrap* s, AvailabilityGroup avgroup)
    {
        int num = 0;
        while (!((SqlSmoObject)avgroup).Initialize() && num <= 3)
        {
            ((SqlSmoObject)avgroup).Refresh();
            num++;
        }
        return true;
    }
}
