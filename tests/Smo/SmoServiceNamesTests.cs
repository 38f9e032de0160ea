/*
 * Calls a non-public static method of the SMOWrap assembly through reflection and checks the
 * service names it builds, each made of three parts joined by '|'. A default instance and a named
 * instance give differently suffixed names, and a bare host name is rejected with an error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Valnenix.Tests.Smo
{
    public class SmoServiceNamesTests
    {
        private static bool GetNames(string instance, List<string> names, out bool isLocal, out string error)
        {
            // Module1.SMO_GetSQLServicesNames is looked up by name at run time. Its last two
            // parameters are out or ref, so Invoke writes their results back into the args array,
            // which is read after the call.
            MethodInfo method = Assembly.Load("SMOWrap").GetType("Module1").GetMethod("SMO_GetSQLServicesNames", BindingFlags.NonPublic | BindingFlags.Static);
            object[] args = { instance, names, (ValueType)false, null };
            bool result = (bool)method.Invoke(null, args);
            isLocal = (bool)args[2];
            error = (string)args[3];
            return result;
        }

        [Fact]
        public void InstanceNamesMapToTheirServices()
        {
            var local = new List<string>();
            Assert.True(GetNames("(local)", local, out bool isLocal, out _));
            Assert.True(isLocal);
            Assert.Equal(new[] { "msdb|agent|SQLSERVERAGENT", "master|sqlsrvinst|MSSQLSERVER", "master|reporting|ReportServer",
                "reportserver|reporting|ReportServer", "reportservertempdb|reporting|ReportServer" }, local);

            var named = new List<string>();
            Assert.True(GetNames("host\\SQL2", named, out isLocal, out _));
            Assert.False(isLocal);
            // The named instance gives four entries, one fewer than "(local)": it has no master
            // entry for reporting.
            Assert.Equal(new[] { "msdb|agent|SQLAgent$SQL2", "master|sqlsrvinst|MSSQL$SQL2",
                "reportserver$SQL2|reporting|ReportServer$SQL2", "reportserver$SQL2tempdb|reporting|ReportServer$SQL2" }, named);
        }

        [Fact]
        public void BareHostNameIsRejected()
        {
            var names = new List<string>();
            Assert.False(GetNames("host", names, out _, out string error));
            Assert.Contains("Incorrect instance name: host.", error);
            Assert.Empty(names);
        }
    }
}
